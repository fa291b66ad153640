/*
 * Maps the vital-parameter entity to the vital_param table in the nsi schema for EF Core. Each
 * column is named explicitly, and the database generates the key and supplies defaults for the
 * validity dates. The entity is also linked to its unit and data type lookups.
 */
using Sytadex.Nsi.Api.Model.Domain.Param;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param;

public class VitalParamEntityConfiguration : IEntityTypeConfiguration<VitalParamEntity>
{
    private const string _tableName = "vital_param";

    public void Configure(EntityTypeBuilder<VitalParamEntity> builder)
    {
        builder.ToTable(_tableName, "nsi");
        builder.HasKey(x => x.Id);

        // UseIdentityColumn makes the database assign the key on insert, so new entities should
        // leave Id at its default of zero.
        builder.Property(x => x.Id)
            .HasColumnName("vital_param_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("vital_param_guid")
            .HasDefaultValue(System.Guid.NewGuid());

        // When an inserted entity leaves Begin or End at its CLR default, EF Core omits the column
        // and the database applies the fixed earliest or latest date set here.
        builder.Property(x => x.Begin).HasColumnName("dt_beg").HasColumnType("date").HasDefaultValue(new DateOnly(1900, 1, 1));
        builder.Property(x => x.End).HasColumnName("dt_end").HasColumnType("date").HasDefaultValue(new DateOnly(2222, 1, 1));
        builder.Property(x => x.Code).HasColumnName("code");
        builder.Property(x => x.Name).HasColumnName("name");
        // The unit and data-type code columns are mapped separately from the foreign keys below,
        // and EF Core does not keep a code in step with its id.
        builder.Property(x => x.UnitCode).HasColumnName("unit_code");
        builder.Property(x => x.NsiDataTypeCode).HasColumnName("nsi_data_type_code");
        builder.Property(x => x.Synonym).HasColumnName("synonym");
        builder.Property(x => x.AnatomicalLocalization).HasColumnName("anatomical_localization");
        builder.Property(x => x.Dimension).HasColumnName("dimension");
        builder.Property(x => x.Method).HasColumnName("method");
        builder.Property(x => x.DirectoryOid).HasColumnName("directory_oid");
        builder.Property(x => x.DirectoryOidCode).HasColumnName("directory_oid_code");
        builder.Property(x => x.UnitId).HasColumnName("unit_id");
        // WithMany without an argument gives units no collection pointing back to vital params.
        // Restrict makes deleting a unit that is still referenced fail rather than cascade.
        builder.HasOne(x => x.Unit)
            .WithMany()
            .HasForeignKey(x => x.UnitId)
            .OnDelete(DeleteBehavior.Restrict);
        builder.Property(x => x.NsiDataTypeId).HasColumnName("nsi_data_type_id");
        // Follows the same rule as the unit link: no back collection, and deleting a data type
        // that is still referenced fails.
        builder.HasOne(x => x.NsiDataType)
            .WithMany()
            .HasForeignKey(x => x.NsiDataTypeId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
