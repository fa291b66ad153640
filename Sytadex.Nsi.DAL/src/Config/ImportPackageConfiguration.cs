/*
 * Maps import packages onto nsi_service.import_package, recording a creation and a load timestamp,
 * and ties each package to its import package group.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ImportPackageConfiguration : IEntityTypeConfiguration<ImportPackageEntity>
    {
        public void Configure(EntityTypeBuilder<ImportPackageEntity> builder)
        {
            builder.ToTable("import_package", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("import_package_id").UseIdentityColumn();
            builder.Property(x => x.Version).HasColumnName("version");
            // Both ts_create and ts_load are timestamptz columns, so they keep a full point in
            // time rather than only a day as in the audit log.
            builder.Property(x => x.CreateDate).HasColumnName("ts_create").HasColumnType("timestamptz");
            builder.Property(x => x.LoadDate).HasColumnName("ts_load").HasColumnType("timestamptz");
            builder.Property(x => x.ImportPackageGroupId).HasColumnName("import_package_group_id");

            // Restrict: a group cannot be deleted while packages still reference it.
            builder.HasOne(m => m.ImportPackageGroup)
                .WithMany(d => d.Packages)
                .HasForeignKey(m => m.ImportPackageGroupId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
