/*
 * Maps the parameter entity onto the param table in the nsi schema with Entity Framework Core,
 * naming each column and wiring its lookups. Every reference, to a unit, source document type,
 * data type, parameter type and vital parameter, is a foreign key with restricted delete. A
 * referenced row therefore cannot be removed while a parameter still points at it.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param
{
    public class ParamEntityConfiguration : IEntityTypeConfiguration<ParamEntity>
    {
        private const string _tableName = "param";
        public void Configure(EntityTypeBuilder<ParamEntity> builder)
        {
            builder.ToTable(_tableName, "nsi");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("param_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("param_guid").HasDefaultValue(Guid.NewGuid());
            // Rows inserted without their own validity bounds get the database defaults set here
            // and on the next line, which gives them a wide open date span.
            builder.Property(x => x.Begin).HasColumnName("dt_beg").HasColumnType("date").HasDefaultValue(new DateOnly(1900, 1, 1));
            builder.Property(x => x.End).HasColumnName("dt_end").HasColumnType("date").HasDefaultValue(new DateOnly(2222, 1, 1));
            builder.Property(x => x.Code).HasColumnName("code");
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(x => x.OptionCodeList).HasColumnName("option_code_list");
            builder.Property(p => p.MinValue).HasColumnName("min_value");
            builder.Property(p => p.MaxValue).HasColumnName("max_value");
            builder.Property(p => p.UnitId).HasColumnName("unit_id");
            builder.HasOne<UnitEntity>(p => p.Unit).WithMany().HasForeignKey(p => p.UnitId).OnDelete(DeleteBehavior.Restrict);
            builder.Property(p => p.OptionDocTypeGuid).HasColumnName("option_doc_type_guid");
            // The key is matched against the document type's Guid rather than its Id.
            // HasPrincipalKey makes that Guid an alternate key, so it must be unique and non-null
            // on every document type row.
            builder.HasOne<SrcDocTypeEntity>(p => p.SrcDocType).WithMany().HasForeignKey(p => p.OptionDocTypeGuid).HasPrincipalKey(p => p.Guid).OnDelete(DeleteBehavior.Restrict);
            builder.Property(x => x.NsiDataTypeId).HasColumnName("nsi_data_type_id");
            builder.HasOne<NsiDataTypeEntity>(p => p.NsiDataType).WithMany().HasForeignKey(p => p.NsiDataTypeId).OnDelete(DeleteBehavior.Restrict);
            builder.Property(x => x.ParamTypeId).HasColumnName("param_type_id");
            builder.HasOne<ParamTypeEntity>(p => p.ParamType).WithMany().HasForeignKey(p => p.ParamTypeId).OnDelete(DeleteBehavior.Restrict);

            builder.Property(x => x.VitalParamId).HasColumnName("vital_param_id");
            // Unlike the other lookups, this one is navigable both ways and fills the vital
            // parameter's Params collection.
            builder.HasOne<VitalParamEntity>(p => p.VitalParam)
                .WithMany(v => v.Params)
                .HasForeignKey(p => p.VitalParamId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
