/*
 * Maps export packages onto nsi_service.export_package and links each package to the export
 * package group it belongs to.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ExportPackageConfiguration : IEntityTypeConfiguration<ExportPackageEntity>
    {
        public void Configure(EntityTypeBuilder<ExportPackageEntity> builder)
        {
            builder.ToTable("export_package", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("export_package_id").UseIdentityColumn();
            builder.Property(x => x.Version).HasColumnName("version");
            // Stored as timestamptz, PostgreSQL's timestamp with time zone.
            builder.Property(x => x.CreateDate).HasColumnName("ts_create").HasColumnType("timestamptz");
            builder.Property(x => x.ExportPackageGroupId).HasColumnName("export_package_group_id");

            // One group has many packages, joined by ExportPackageGroupId; Restrict makes the
            // database refuse to delete a group while packages still reference it.
            builder.HasOne(m => m.ExportPackageGroup)
                .WithMany(d => d.Packages)
                .HasForeignKey(m => m.ExportPackageGroupId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
