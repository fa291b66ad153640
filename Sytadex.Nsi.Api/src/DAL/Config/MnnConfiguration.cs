/*
 * Maps MnnEntity to the nsi.mnn table for Entity Framework Core, with a database-generated key, a
 * Guid default, a default date range, and plain text columns including a free-form note.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class MnnConfiguration : IEntityTypeConfiguration<MnnEntity>
{
    public void Configure(EntityTypeBuilder<MnnEntity> builder)
    {
        builder.ToTable("mnn", "nsi");

        builder.HasKey(x => x.Id);

        // Identity column, so the database assigns mnn_id on insert and EF reads it back; new
        // entities leave Id unset.
        builder.Property(x => x.Id)
            .HasColumnName("mnn_id")
            .UseIdentityColumn();
        
        builder.Property(x => x.Guid)
            .HasColumnName("mnn_guid")
            .HasDefaultValue(Guid.NewGuid());
        
        // A Begin left at default(DateOnly) is not sent on insert, so the database default
        // 1900-01-01 applies; End falls back to 2222-01-01 the same way.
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
        
        builder.Property(x => x.LatinName)
            .HasColumnName("latin_name");
        
        builder.Property(x => x.Note)
            .HasColumnName("note");
    }
}
