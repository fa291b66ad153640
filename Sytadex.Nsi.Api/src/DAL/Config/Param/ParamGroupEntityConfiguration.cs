/*
 * Maps parameter groups onto param_group in the nsi schema, with an identity key, a Guid, a
 * validity date span, code, name, description and a displayable flag. The link to parameters is
 * configured from the group content side. That side fills this entity's ParamGroupContent
 * collection and blocks deleting a group that still has content.
 */
using Sytadex.Nsi.Api.Model.Domain.Param;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param
{
    public class ParamGroupEntityConfiguration : IEntityTypeConfiguration<ParamGroupEntity>
    {
        private const string _tableName = "param_group";

        public void Configure(EntityTypeBuilder<ParamGroupEntity> builder)
        {
            builder.ToTable(_tableName, "nsi");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("param_group_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("param_group_guid").HasDefaultValue(Guid.NewGuid());
            builder.Property(x => x.Begin).HasColumnName("dt_beg").HasColumnType("date").HasDefaultValue(new DateOnly(1900, 1, 1));
            builder.Property(x => x.End).HasColumnName("dt_end").HasColumnType("date").HasDefaultValue(new DateOnly(2222, 1, 1));
            builder.Property(x => x.Code).HasColumnName("code");
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(pg => pg.Description).HasColumnName("description");
            builder.Property(pg => pg.IsDisplayable).HasColumnName("is_displayable");
        }
    }
}
