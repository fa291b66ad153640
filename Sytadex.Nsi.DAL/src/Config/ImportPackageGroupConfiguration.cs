/*
 * Maps import package groups onto nsi_service.import_package_group, each with a name and a data
 * source name; packages point to a group from their own configuration, which also sets the delete
 * rule.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ImportPackageGroupConfiguration : IEntityTypeConfiguration<ImportPackageGroupEntity>
    {
        public void Configure(EntityTypeBuilder<ImportPackageGroupEntity> builder)
        {
            builder.ToTable("import_package_group", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("import_package_group_id").UseIdentityColumn();
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(x => x.DataSourceName).HasColumnName("data_source_name");
        }
    }
}
