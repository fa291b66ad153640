/*
 * Maps the poly reference document-type entity onto a table in the nsi schema. The table has an
 * identity integer key, a Guid that the database fills on insert, a date-only validity range with
 * database defaults, and plain name and code columns. PolyRefEntityConfiguration points its
 * foreign key at this Guid rather than at the Id.
 */
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.RefDocType;

public class PolyRefDocTypeEntityConfiguration : IEntityTypeConfiguration<PolyRefDocTypeEntity>
{
    private const string _tableName = "poly_ref_doc_type";

    public void Configure(EntityTypeBuilder<PolyRefDocTypeEntity> builder)
    {
        builder.ToTable(_tableName, "nsi");
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("poly_ref_doc_type_id")
            .UseIdentityColumn();
        
        // gen_random_uuid() runs in PostgreSQL for each inserted row. A Guid left at its CLR
        // default is not sent on insert, so the database produces it.
        builder.Property(x => x.Guid)
            .HasColumnName("poly_ref_doc_type_guid")
            .HasDefaultValueSql("gen_random_uuid()");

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
