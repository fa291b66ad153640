/*
 * Maps refbook version metadata as type and value pairs. Each pair belongs to the version whose
 * RefbookVersionMetas collection holds it.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение метаданных версий справочников на nsi_service.refbook_version_meta.
    /// </summary>
    public class RefbookVersionMetaConfiguration : IEntityTypeConfiguration<RefbookVersionMetaEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookVersionMetaEntity> builder)
        {
            builder.ToTable("refbook_version_meta", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_version_meta_id").UseIdentityColumn();
            // Deleting a version removes these rows too. Since a refbook cannot be deleted while
            // it has versions, metadata goes away only when its version does.
            builder.Property(x => x.RefbookVersionId).HasColumnName("refbook_version_id");
            // Type and Value carry no index or uniqueness, so one version may hold several entries
            // of the same type.
            builder.Property(x => x.Type).HasColumnName("type");
            builder.Property(x => x.Value).HasColumnName("value");

            // Удаление версии удаляет и ее метаданные.
            builder.HasOne(m => m.RefbookVersion)
                .WithMany(d => d.RefbookVersionMetas)
                .HasForeignKey(m => m.RefbookVersionId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
