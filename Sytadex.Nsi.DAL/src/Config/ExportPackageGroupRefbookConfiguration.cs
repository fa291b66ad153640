/*
 * Maps the rows that link export package groups to refbooks: a many-to-many link kept as its own
 * entity, with an identity key and two foreign keys.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ExportPackageGroupRefbookConfiguration : IEntityTypeConfiguration<ExportPackageGroupRefbookEntity>
    {
        public void Configure(EntityTypeBuilder<ExportPackageGroupRefbookEntity> builder)
        {
            builder.ToTable("export_package_group_refbook", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("export_package_group_refbook_id").UseIdentityColumn();
            builder.Property(x => x.ExportPackageGroupId).HasColumnName("export_package_group_id");

            // Cascade here and on the refbook side means deleting either a group or a refbook also
            // removes its link rows, unlike the Restrict used between groups and packages.
            builder.HasOne(m => m.ExportPackageGroup)
                .WithMany(d => d.ExportPackageGroupRefbooks)
                .HasForeignKey(m => m.ExportPackageGroupId)
                .OnDelete(DeleteBehavior.Cascade);

            builder.Property(x => x.RefbookId).HasColumnName("refbook_id");

            builder.HasOne(m => m.Refbook)
                .WithMany(d => d.ExportPackageGroupRefbooks)
                .HasForeignKey(m => m.RefbookId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
