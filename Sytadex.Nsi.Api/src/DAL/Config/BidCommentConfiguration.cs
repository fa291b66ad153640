/*
 * Maps bid comments to table bid_comment in schema nsi_service. The key is generated by the
 * database, the creation time is stored as timestamptz, and the link to the owning bid can be
 * navigated both ways, through Bid and through the bid's Comments collection.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности BidCommentEntity для Entity Framework в PostgreSQL
/// </summary>
public class BidCommentConfiguration : IEntityTypeConfiguration<BidCommentEntity>
{
    public void Configure(EntityTypeBuilder<BidCommentEntity> builder)
    {
        builder.ToTable("bid_comment", "nsi_service");

        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("bid_comment_id")
            .UseIdentityColumn();

        builder.Property(x => x.AuthorId)
            .HasColumnName("author_id")
            .HasDefaultValue(Guid.NewGuid());

        builder.Property(x => x.AuthorFullName)
            .HasColumnName("author_full_name");

        builder.Property(x => x.BidId)
            .HasColumnName("bid_id");

        // If CreateDate is left at its default on insert, the column gets midnight 1900-01-01 UTC.
        // The zero offset matters because Npgsql writes only UTC DateTimeOffset values to
        // timestamptz.
        builder.Property(x => x.CreateDate)
            .HasColumnName("ts_create")
            .HasColumnType("timestamptz")
            .HasDefaultValue(new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero));

        builder.Property(x => x.Message)
            .HasColumnName("message");

        builder.Property(x => x.BidId)
            .HasColumnName("bid_id");

        // Cascade removes every comment of a bid when that bid is deleted.
        builder.HasOne(m => m.Bid)
            .WithMany(m => m.Comments)
            .HasForeignKey(m => m.BidId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
