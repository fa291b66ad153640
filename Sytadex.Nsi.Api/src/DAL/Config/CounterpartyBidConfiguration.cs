using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности CounterpartyBidEntity (заявки на внесение контрагентов) для таблицы
/// nsi_service.counterparty_bid.
/// </summary>
public class CounterpartyBidConfiguration : IEntityTypeConfiguration<CounterpartyBidEntity>
{
    public void Configure(EntityTypeBuilder<CounterpartyBidEntity> builder)
    {
        builder.ToTable("counterparty_bid", "nsi_service");
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("counterparty_bid_id")
            .UseIdentityColumn();

        builder.Property(x => x.BidId)
            .HasColumnName("bid_id");

        builder.Property(x => x.CounterpartyId)
            .HasColumnName("counterparty_id");

        builder.Property(x => x.Name)
            .HasColumnName("name");

        // Cascade: deleting a bid also deletes its counterparty request row.
        builder.HasOne(m => m.Bid)
            .WithMany()
            .HasForeignKey(m => m.BidId)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict: a counterparty still linked to a request cannot be deleted until the link is
        // cleared.
        builder.HasOne(m => m.Counterparty)
            .WithMany()
            .HasForeignKey(m => m.CounterpartyId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
