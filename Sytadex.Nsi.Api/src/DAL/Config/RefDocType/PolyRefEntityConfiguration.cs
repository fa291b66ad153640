/*
 * Maps the link entity that joins a source document type to a poly reference document type. Both
 * sides are referenced through their Guid columns instead of their integer keys. Besides the
 * identity key and validity dates, Configure declares the two foreign keys and their navigations,
 * with deletes restricted on both sides.
 */
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.RefDocType;

public class PolyRefEntityConfiguration : IEntityTypeConfiguration<PolyRefEntity>
{
    private const string _tableName = "poly_ref";
    
    public void Configure(EntityTypeBuilder<PolyRefEntity> builder)
    {
        builder.ToTable(_tableName, "nsi");
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("poly_ref_id")
            .UseIdentityColumn();
        
        builder.Property(x => x.Guid)
            .HasColumnName("poly_ref_guid")
            .HasDefaultValue(System.Guid.NewGuid());

        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(2222, 1, 1));
        
        builder.Property(x => x.SrcDocTypeGuid)
            .HasColumnName("src_doc_type_guid");

        // HasPrincipalKey on Guid makes SrcDocTypeEntity.Guid an alternate key. Restrict means
        // that deleting a source type that still has rows here fails instead of cascading.
        builder.HasOne(p => p.SrcDocType)
            .WithMany(p => p.PolyRefs)
            .HasForeignKey(p => p.SrcDocTypeGuid)
            .HasPrincipalKey(p => p.Guid)
            .OnDelete(DeleteBehavior.Restrict);
        
        builder.Property(x => x.PolyRefDocTypeGuid)
            .HasColumnName("poly_ref_doc_type_guid");

        // Same pattern for the poly reference type, whose PolyRefs collection is the inverse
        // navigation.
        builder.HasOne(p => p.PolyRefDocType)
            .WithMany(p => p.PolyRefs)
            .HasForeignKey(p => p.PolyRefDocTypeGuid)
            .HasPrincipalKey(p => p.Guid)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
