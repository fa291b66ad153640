/*
 * Maps the okpd2 entity to the table nsi.okpd2 for Entity Framework Core, with a
 * database-generated key, a guid column, a begin/end date range stored as date with defaults, and
 * code and name columns.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class Okpd2Configuration : IEntityTypeConfiguration<Okpd2Entity>
{
    public void Configure(EntityTypeBuilder<Okpd2Entity> builder)
    {
        builder.ToTable("okpd2", "nsi");
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("okpd2_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("okpd2_guid")
            .HasDefaultValue(Guid.NewGuid());

        // The column type date keeps only the day, which matches DateOnly, so no time part is
        // stored.
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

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
