/*
 * Maps the pku group entity to the table nsi.pku_group for Entity Framework Core. It follows the
 * same shape as the other nsi tables: identity key, guid, a date range with defaults, code and
 * name.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class PkuGroupConfiguration : IEntityTypeConfiguration<PkuGroupEntity>
{
    public void Configure(EntityTypeBuilder<PkuGroupEntity> builder)
    {
        builder.ToTable("pku_group", "nsi");
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("pku_group_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("pku_group_guid")
            .HasDefaultValue(Guid.NewGuid());

        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

        // An End left at default(DateOnly) on insert is stored as 2222-01-01 by the database
        // default, which gives the range an end far in the future.
        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));

        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.Name)
            .HasColumnName("name");
    }
}
