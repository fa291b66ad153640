/*
 * Maps the okato entity to the table nsi.okato for Entity Framework Core: a database-generated
 * key, a guid column, a date range with database defaults, and plain column names for the name,
 * the codes, the level, the center name and the note.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class OkatoConfiguration : IEntityTypeConfiguration<OkatoEntity>
{
    public void Configure(EntityTypeBuilder<OkatoEntity> builder)
    {
        builder.ToTable("okato", "nsi");
        builder.HasKey(x => x.Id);
        // UseIdentityColumn lets the database assign Id on insert, so a new entity leaves Id at
        // zero.
        builder.Property(x => x.Id)
            .HasColumnName("okato_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("okato_guid")
            .HasDefaultValue(Guid.NewGuid());

        // If Begin still holds its CLR default (0001-01-01) on insert, EF Core leaves the column
        // out and the database stores its default of 1900-01-01. End works the same way with
        // 2222-01-01.
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));

        builder.Property(x => x.Name)
            .HasColumnName("name");

        builder.Property(x => x.OkatoCode)
            .HasColumnName("okato_code");

        builder.Property(x => x.Level)
            .HasColumnName("level");

        builder.Property(x => x.CenterName)
            .HasColumnName("center_name");

        builder.Property(x => x.SubjectCode)
            .HasColumnName("subject_code");

        builder.Property(x => x.AreaCode)
            .HasColumnName("area_code");

        builder.Property(x => x.VillageCode)
            .HasColumnName("village_code");

        builder.Property(x => x.SettlementCode)
            .HasColumnName("settlement_code");

        builder.Property(x => x.Note)
            .HasColumnName("note");
    }
}
