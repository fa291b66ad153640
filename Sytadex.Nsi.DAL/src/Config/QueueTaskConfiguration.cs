/*
 * Tells EF Core which column holds each queue task property. It adds a database-generated key and
 * a unique index on the task Guid.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    /// <summary>
    /// Отображение задач очереди на nsi_service.queue_task.
    /// </summary>
    public class QueueTaskConfiguration : IEntityTypeConfiguration<QueueTaskEntity>
    {
        public void Configure(EntityTypeBuilder<QueueTaskEntity> builder)
        {
            builder.ToTable("queue_task", "nsi_service");
            builder.HasKey(x => x.Id);
            // The identity column means the database assigns Id on insert, so a new task has its
            // Id only after SaveChanges.
            builder.Property(x => x.Id).HasColumnName("queue_task_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("queue_task_guid");
            // The unique index lets a task be found by its Guid alone, and the database rejects a
            // second task with the same Guid.
            builder.HasIndex(x => x.Guid).IsUnique();
            // Тип и состояние хранятся числом.
            builder.Property(x => x.Type).HasColumnName("type");
            builder.Property(x => x.State).HasColumnName("state");
            builder.Property(x => x.Description).HasColumnName("description");
            // Context and Result get no explicit column type here, so their storage follows EF
            // Core conventions for the property types.
            builder.Property(x => x.Context).HasColumnName("context");
            builder.Property(x => x.Result).HasColumnName("result");
            builder.Property(x => x.CreateDate).HasColumnName("ts_create");
            builder.Property(x => x.BeginDate).HasColumnName("ts_begin");
            builder.Property(x => x.EndDate).HasColumnName("ts_end");
        }
    }
}
