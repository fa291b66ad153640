/*
 * Maps the audit log entity onto nsi_service.audit_log, binding each property to an explicit
 * snake_case column; EF Core picks this class up when the context applies configurations from the
 * assembly.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class AuditLogConfiguration : IEntityTypeConfiguration<AuditLogEntity>
    {
        public void Configure(EntityTypeBuilder<AuditLogEntity> builder)
        {
            builder.ToTable("audit_log", "nsi_service");
            builder.HasKey(x => x.Id);
            // The database generates key values as an identity column, so new rows are inserted
            // without an id.
            builder.Property(x => x.Id).HasColumnName("audit_log_id").UseIdentityColumn();
            builder.Property(x => x.SchemaName).HasColumnName("schema_name");
            builder.Property(x => x.TableName).HasColumnName("table_name");
            builder.Property(x => x.TablePk).HasColumnName("table_pk");
            builder.Property(x => x.UserName).HasColumnName("user_name");
            // Stored as a date column, so only the calendar day of the change is kept.
            builder.Property(x => x.ChangeDate).HasColumnName("ts_change").HasColumnType("date");
            builder.Property(x => x.Action).HasColumnName("action");
            builder.Property(x => x.Version).HasColumnName("version");
            builder.Property(x => x.OriginalData).HasColumnName("original_data");
            builder.Property(x => x.NewData).HasColumnName("new_data");
            builder.Property(x => x.IsPublished).HasColumnName("is_published");
        }
    }
}
