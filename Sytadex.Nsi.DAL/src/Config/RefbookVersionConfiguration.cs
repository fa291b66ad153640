/*
 * Maps refbook versions, each with a major and minor number and creation and publish times. Each
 * version links to the refbook whose Versions collection lists it, and that link blocks deleting a
 * refbook that still has versions.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение версий справочников на nsi_service.refbook_version.
    /// </summary>
    public class RefbookVersionConfiguration : IEntityTypeConfiguration<RefbookVersionEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookVersionEntity> builder)
        {
            builder.ToTable("refbook_version", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_version_id").UseIdentityColumn();
            // Because the refbook link restricts deletion, versions must be removed before their
            // refbook. Removing a version cascades to its fields and metadata.
            builder.Property(x => x.RefbookId).HasColumnName("refbook_id");
            // Together with RefbookId, Major and Minor form the version number under the unique
            // index. For example, refbook 5 may hold 1.0 and 1.1 but not a second 1.1.
            builder.Property(x => x.Major).HasColumnName("major");
            builder.Property(x => x.Minor).HasColumnName("minor");
            builder.Property(x => x.CreateDate).HasColumnName("ts_create");
            builder.Property(x => x.PublishDate).HasColumnName("ts_publish");
            // Номер версии уникален в пределах справочника.
            builder.HasIndex(x => new { x.RefbookId, x.Major, x.Minor }).IsUnique();

            // Справочник нельзя удалить, пока у него есть версии.
            builder.HasOne(m => m.Refbook)
                .WithMany(d => d.Versions)
                .HasForeignKey(m => m.RefbookId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
