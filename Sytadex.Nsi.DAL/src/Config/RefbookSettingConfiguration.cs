/*
 * Maps per-refbook settings with a generated key, a one-to-one foreign key to the refbook and a
 * jsonb data column.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение настроек справочников на nsi_service.refbook_setting.
    /// </summary>
    public class RefbookSettingConfiguration : IEntityTypeConfiguration<RefbookSettingEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookSettingEntity> builder)
        {
            builder.ToTable("refbook_setting", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_setting_id").UseIdentityColumn();
            // Because the one-to-one foreign key sits on this entity, EF Core puts a unique index
            // on refbook_id. A second settings row for the same refbook is then rejected on
            // insert.
            builder.Property(x => x.RefbookId).HasColumnName("refbook_id");

            // Не больше одной строки настроек на справочник; удаляется вместе со справочником.
            builder.HasOne(m => m.Refbook)
                .WithOne()
                .HasForeignKey<RefbookSettingEntity>(m => m.RefbookId)
                .OnDelete(DeleteBehavior.Cascade);

            // The jsonb column type means PostgreSQL accepts only valid JSON for Data.
            builder
                .Property(x => x.Data)
                .HasColumnName("data")
                .HasColumnType("jsonb");
        }
    }
}
