/*
 * Maps bid states to table bid_state in schema nsi_service as a code-and-name lookup with a key
 * generated by the database. Bids reference it through bid_state_id, and their Restrict rule
 * blocks deleting a state that is still in use.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности BidStateEntity для Entity Framework в PostgreSQL
/// </summary>
public class BidStateConfiguration : IEntityTypeConfiguration<BidStateEntity>
{
    public void Configure(EntityTypeBuilder<BidStateEntity> builder)
    {
        builder.ToTable("bid_state", "nsi_service");

            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id)
                .HasColumnName("bid_state_id")
                .UseIdentityColumn();

            builder.Property(x => x.Code)
                .HasColumnName("code");

            builder.Property(x => x.Name)
                .HasColumnName("name");
    }
}
