/*
 * Maps protocol records onto nsi_service.protocol: an identity id, a GUID column with a default
 * value, a name, a last change timestamp and a JSON payload.
 */
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.DAL.Config
{
    public class ProtocolConfiguration : IEntityTypeConfiguration<ProtocolEntity>
    {
        public void Configure(EntityTypeBuilder<ProtocolEntity> builder)
        {
            builder.ToTable("protocol", "nsi_service");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("protocol_id")
                .UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("protocol_guid")
                .HasDefaultValue(System.Guid.NewGuid());
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(x => x.LastChangeDate).HasColumnName("ts_last_change").HasColumnType("timestamptz");
            // jsonb makes PostgreSQL store Data in its binary JSON form, so the column can be
            // queried with JSON operators.
            builder
                .Property(x => x.Data)
                .HasColumnName("data")
                .HasColumnType("jsonb");
        }
    }
}
