/*
 * Maps the field list of a refbook version, covering name, data type, description, required flag,
 * foreign table name and note. Each field belongs to the version whose Fields collection holds it.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение полей версий справочников на nsi_service.refbook_version_field.
    /// </summary>
    public class RefbookVersionFieldConfiguration : IEntityTypeConfiguration<RefbookVersionFieldEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookVersionFieldEntity> builder)
        {
            builder.ToTable("refbook_version_field", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_version_field_id").UseIdentityColumn();
            // Each field belongs to one version, and the cascade below deletes a version's fields
            // together with it.
            builder.Property(x => x.RefbookVersionId).HasColumnName("refbook_version_id");
            // Name has no unique index, so the database itself allows two fields with the same
            // name in one version.
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(x => x.DataType).HasColumnName("data_type");
            builder.Property(x => x.Description).HasColumnName("description");
            builder.Property(x => x.IsRequired).HasColumnName("is_required");
            // ForeignTableName is a plain text column without a foreign key, so the database does
            // not check that the named table exists.
            builder.Property(x => x.ForeignTableName).HasColumnName("foreign_table_name");
            builder.Property(x => x.Note).HasColumnName("note");

            // Удаление версии удаляет и ее поля.
            builder.HasOne(m => m.RefbookVersion)
                .WithMany(d => d.Fields)
                .HasForeignKey(m => m.RefbookVersionId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
