/*
 * Maps export package groups, which carry only a name, onto nsi_service.export_package_group;
 * their packages and refbook links are configured from the dependent side in the package and link
 * configurations.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ExportPackageGroupConfiguration : IEntityTypeConfiguration<ExportPackageGroupEntity>
    {
        public void Configure(EntityTypeBuilder<ExportPackageGroupEntity> builder)
        {
            builder.ToTable("export_package_group", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("export_package_group_id").UseIdentityColumn();
            builder.Property(x => x.Name).HasColumnName("name");
        }
    }
}
