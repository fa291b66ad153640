/*
 * Maps the link rows that place a parameter inside a parameter group, at the position given by
 * sort_order, onto param_group_content in the nsi schema. Each link refers to one parameter and
 * one group, and both ends expose it through their ParamGroupContent collections.
 */
using Sytadex.Nsi.Api.Model.Domain.Param;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param
{
    public class ParamGroupContentEntityConfiguration : IEntityTypeConfiguration<ParamGroupContentEntity>
    {
        private const string _tableName = "param_group_content";

        public void Configure(EntityTypeBuilder<ParamGroupContentEntity> builder)
        {
            builder.ToTable(_tableName, "nsi");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("param_group_content_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("param_group_content_guid").HasDefaultValue(Guid.NewGuid());
            builder.Property(pg => pg.SortOrder).HasColumnName("sort_order");

            builder.Property(pg => pg.ParamId).HasColumnName("param_id");
            // Restrict means a parameter or group still listed in some group content cannot be
            // deleted until those links are removed first.
            builder.HasOne<ParamEntity>(pg => pg.Param).WithMany(p => p.ParamGroupContent).HasForeignKey(pg => pg.ParamId).OnDelete(DeleteBehavior.Restrict);

            builder.Property(pg => pg.ParamGroupId).HasColumnName("param_group_id");
            builder.HasOne<ParamGroupEntity>(pg => pg.ParamGroup).WithMany(p => p.ParamGroupContent).HasForeignKey(pg => pg.ParamGroupId).OnDelete(DeleteBehavior.Restrict);
        }
    }
}
