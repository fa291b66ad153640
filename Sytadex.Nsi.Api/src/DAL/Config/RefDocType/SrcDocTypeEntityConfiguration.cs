/*
 * Maps the source document-type entity onto a table in the nsi schema, with the same column layout
 * as the poly reference type. That layout is an identity key, a database-generated Guid, a
 * date-only validity range, and name and code columns. Its Guid is the principal key that
 * PolyRefEntityConfiguration links to.
 */
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.RefDocType;

public class SrcDocTypeEntityConfiguration : IEntityTypeConfiguration<SrcDocTypeEntity>
{
    private const string _tableName = "src_doc_type";

    public void Configure(EntityTypeBuilder<SrcDocTypeEntity> builder)
    {
        builder.ToTable(_tableName, "nsi");
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("src_doc_type_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("src_doc_type_guid")
            .HasDefaultValueSql("gen_random_uuid()");

        // Begin and End are stored as date. A value left at its CLR default is not sent on insert,
        // so the constant defaults declared here apply.
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(2222, 1, 1));

        builder.Property(x => x.Name)
            .HasColumnName("name");
        
        builder.Property(x => x.DomainCode)
            .HasColumnName("domain_code");

        builder.Property(x => x.DataTableCode)
            .HasColumnName("data_table_code");

        builder.Property(x => x.DataTableColumnCode)
            .HasColumnName("data_table_column_code");
    }
}
