/*
 * Stores pairs of refbook id and record id and ties each pair to its refbook.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение отметок о ручных записях на nsi_service.refbook_manual_record.
    /// </summary>
    public class RefbookManualRecordConfiguration : IEntityTypeConfiguration<RefbookManualRecordEntity>
    {
        public void Configure(EntityTypeBuilder<RefbookManualRecordEntity> builder)
        {
            builder.ToTable("refbook_manual_record", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("refbook_manual_record_id").UseIdentityColumn();
            // RefbookId is the key for the Refbook link below. That link has no collection on the
            // refbook side, so these marks are reached only from this entity set.
            builder.Property(x => x.RefbookId).HasColumnName("refbook_id");
            // RecordId has no foreign key or index in this mapping, so the database does not check
            // it against any table.
            builder.Property(x => x.RecordId).HasColumnName("record_id");

            // Отметки удаляются вместе со справочником.
            builder.HasOne(m => m.Refbook)
                .WithMany()
                .HasForeignKey(m => m.RefbookId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
