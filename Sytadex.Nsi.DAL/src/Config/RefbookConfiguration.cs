using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение справочников на nsi_service.refbook.
    /// </summary>
    public class RefbookConfiguration : IEntityTypeConfiguration<RefbookEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookEntity> builder)
        {
            builder.ToTable("refbook", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_id").UseIdentityColumn();
            // Код справочника уникален: по нему ищут справочник и именуют его таблицы.
            builder.Property(x => x.Code).HasColumnName("code");
            builder.HasIndex(x => x.Code).IsUnique();
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(x => x.RefbookTypeId).HasColumnName("refbook_type_id");

            // Тип нельзя удалить, пока на него ссылаются справочники.
            builder.HasOne(m => m.RefbookType)
                .WithMany()
                .HasForeignKey(m => m.RefbookTypeId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
