/*
 * Maps refbook types with a database-generated key and a name that must be unique.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение типов справочников на nsi_service.refbook_type.
    /// </summary>
    public class RefbookTypeConfiguration : IEntityTypeConfiguration<RefbookTypeEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookTypeEntity> builder)
        {
            builder.ToTable("refbook_type", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_type_id").UseIdentityColumn();
            builder.Property(x => x.Name).HasColumnName("name");
            // Services look up types by name, such as mis and syreRex, with FirstOrDefault. The
            // unique index guarantees at most one match.
            builder.HasIndex(x => x.Name).IsUnique();
        }
    }
}
