/*
 * Maps named service settings with a database-generated key, a unique name and a jsonb data
 * column.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение настроек сервиса на nsi_service.setting.
    /// </summary>
    public class SettingConfiguration : IEntityTypeConfiguration<SettingEntity>
    {
        public void Configure(EntityTypeBuilder<SettingEntity> builder)
        {
            builder.ToTable("setting", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("setting_id").UseIdentityColumn();
            builder.Property(x => x.Name).HasColumnName("name");
            // The unique name guarantees a lookup by name finds at most one setting, and the
            // database rejects a second row with the same name.
            builder.HasIndex(x => x.Name).IsUnique();
            // Because Data is stored as jsonb, PostgreSQL accepts only valid JSON for it.
            builder
                .Property(x => x.Data)
                .HasColumnName("data")
                .HasColumnType("jsonb");
        }
    }
}
