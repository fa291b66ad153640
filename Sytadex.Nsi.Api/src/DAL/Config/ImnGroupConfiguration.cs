/*
 * Maps ImnGroupEntity onto the nsi.imn_group table with explicit column names, defaults for the
 * GUID and the validity dates, and a self-reference that lets a group point to a parent group.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class ImnGroupConfiguration : IEntityTypeConfiguration<ImnGroupEntity>
{
    public void Configure(EntityTypeBuilder<ImnGroupEntity> builder)
    {
        builder.ToTable("imn_group", "nsi");
        builder.HasKey(x => x.Id);
        // The database generates Id as an identity value on insert, so new entities should leave
        // it unset.
        builder.Property(x => x.Id).HasColumnName("imn_group_id").UseIdentityColumn();
        builder.Property(x => x.Guid)
            .HasColumnName("imn_group_guid")
            .HasDefaultValue(System.Guid.NewGuid());
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));
        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));
        builder.Property(x => x.Code).HasColumnName("code");
        builder.Property(x => x.Name).HasColumnName("name");
        builder.Property(x => x.ImnGroupParentId).HasColumnName("imn_group_parent_id");

        // WithMany() takes no argument, so a parent exposes no child collection. Restrict blocks
        // deleting a group while any row still references it through imn_group_parent_id.
        builder.HasOne<ImnGroupEntity>(m => m.ImnGroupParent)
            .WithMany()
            .HasForeignKey(m => m.ImnGroupParentId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
