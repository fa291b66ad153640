/*
 * Maps LfEntity to the nsi.lf table for Entity Framework Core, giving each property a snake_case
 * column, a database-generated key, and database defaults for the Guid and the validity dates.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class LfConfiguration : IEntityTypeConfiguration<LfEntity>
{
    public void Configure(EntityTypeBuilder<LfEntity> builder)
    {
        builder.ToTable("lf", "nsi");

        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("lf_id")
            .UseIdentityColumn();
        
        builder.Property(x => x.Guid)
            .HasColumnName("lf_guid")
            .HasDefaultValue(Guid.NewGuid());
        
        // Begin and End are stored as SQL date with no time part; if either is left at
        // default(DateOnly) on insert, EF omits it and the database fills 1900-01-01 or
        // 2222-01-01, so the row counts as open-ended.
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
        
        builder.Property(x => x.FullName)
            .HasColumnName("full_name");
        
        builder.Property(x => x.LatinName)
            .HasColumnName("latin_name");
    }
}
