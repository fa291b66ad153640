/*
 * Maps bids to table bid in schema nsi_service. Each bid has a key generated by the database,
 * author and author-organization columns, a region code, a creation timestamp and a reference to
 * its state. The state link runs one way only, with no collection of bids on the state side.
 * Comments point back to the bid through their own configuration.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config
{
    /// <summary>
    /// Конфигурация сущности BidEntity для Entity Framework в PostgreSQL
    /// </summary>
    public class BidConfiguration : IEntityTypeConfiguration<BidEntity>
    {
        public void Configure(EntityTypeBuilder<BidEntity> builder)
        {
            builder.ToTable("bid", "nsi_service");

            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id)
                .HasColumnName("bid_id")
                .UseIdentityColumn();

            builder.Property(x => x.AuthorId)
                .HasColumnName("author_id")
                .HasDefaultValue(Guid.NewGuid());

            builder.Property(x => x.AuthorFullName)
                .HasColumnName("author_full_name");

            builder.Property(x => x.AuthorOrganizationName)
                .HasColumnName("author_organization_name");

            builder.Property(x => x.AuthorOrganizationOgrn)
                .HasColumnName("author_organization_ogrn");

            builder.Property(x => x.BidStateId)
                .HasColumnName("bid_state_id");

            // Uses the same timestamptz mapping and 1900-01-01 UTC default as the comment creation
            // time.
            builder.Property(x => x.CreateDate)
                .HasColumnName("ts_create")
                .HasColumnType("timestamptz")
                .HasDefaultValue(new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero));

            builder.Property(x => x.RegionCode)
                .HasColumnName("region_code");

            // Restrict prevents deleting a state while any bid still refers to it.
            builder.HasOne(m => m.BidState)
                .WithMany()
                .HasForeignKey(m => m.BidStateId)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
