/*
 * Maps the frnsi_refbook table, a one-to-one companion record of a refbook that stores its codes
 * column.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class FrnsiRefbookConfiguration : IEntityTypeConfiguration<FrnsiRefbookEntity>
    {
        public void Configure(EntityTypeBuilder<FrnsiRefbookEntity> builder)
        {
            builder.ToTable("frnsi_refbook", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("frnsi_refbook_id").UseIdentityColumn();
            builder.Property(x => x.RefbookId).HasColumnName("refbook_id");

            // The generic HasForeignKey<FrnsiRefbookEntity> marks this side as the dependent
            // holding RefbookId, which a one-to-one relationship cannot infer on its own; Restrict
            // blocks deleting a refbook that still has this record.
            builder.HasOne(m => m.Refbook)
                .WithOne(d => d.FrnsiRefbook)
                .HasForeignKey<FrnsiRefbookEntity>(m => m.RefbookId)
                .OnDelete(DeleteBehavior.Restrict);

            builder
                .Property(x => x.Codes)
                .HasColumnName("codes");
        }
    }
}
