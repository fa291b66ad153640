/*
 * Maps the ntfr entity to the table nsi.ntfr for Entity Framework Core. It gives each property its
 * column name, makes the key database-generated and sets database defaults for the date range. It
 * also links each row to a parent row in the same table. EF Core calls Configure once while it
 * builds the model.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class NtfrConfiguration : IEntityTypeConfiguration<NtfrEntity>
{
    public void Configure(EntityTypeBuilder<NtfrEntity> builder)
    {
        builder.ToTable("ntfr", "nsi");
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("ntfr_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("ntfr_guid")
            .HasDefaultValue(Guid.NewGuid());

        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));

        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.Name)
            .HasColumnName("name");

        builder.Property(x => x.ParentCode)
            .HasColumnName("parent_code");

        builder.Property(x => x.NtfrParentId)
            .HasColumnName("ntfr_parent_id");

        // This is a self-reference with no collection on the parent side. Restrict makes the
        // database reject deleting a row that other rows still name as their parent.
        builder.HasOne<NtfrEntity>(x => x.NtfrParent)
            .WithMany()
            .HasForeignKey(m => m.NtfrParentId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
