/*
 * Maps the data-type lookup entity onto nsi.nsi_data_type with the same identity key, Guid column
 * and date-range defaults as nomenclature, plus code and name columns.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class NsiDataTypeEntityConfiguration : IEntityTypeConfiguration<NsiDataTypeEntity>
{
    /// <summary>
    /// Only the table name is held here; the nsi schema is passed separately to ToTable.
    /// </summary>
    private const string _tableName = "nsi_data_type";

    public void Configure(EntityTypeBuilder<NsiDataTypeEntity> builder)
    {
        builder.ToTable(_tableName, "nsi");
        builder.HasKey(x => x.Id);

        // With Id left at 0, the database assigns the key on insert.
        builder.Property(x => x.Id)
        .HasColumnName("nsi_data_type_id")
        .UseIdentityColumn();

        builder.Property(x => x.Guid)
        .HasColumnName("nsi_data_type_guid")
        .HasDefaultValue(System.Guid.NewGuid());

        // An unset Begin or End (0001-01-01) is omitted on insert and stored as 1900-01-01 or
        // 2222-01-01.
        builder.Property(x => x.Begin)
        .HasColumnName("dt_beg")
        .HasColumnType("date")
        .HasDefaultValue(new DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
        .HasColumnName("dt_end")
        .HasColumnType("date")
        .HasDefaultValue(new DateOnly(2222, 1, 1));

        builder.Property(x => x.Code).HasColumnName("code");
        builder.Property(x => x.Name).HasColumnName("name");
    }
}
