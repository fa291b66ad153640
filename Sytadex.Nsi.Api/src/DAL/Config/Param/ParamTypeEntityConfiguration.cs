/*
 * Maps the parameter type lookup onto param_type in the nsi schema, with an identity key, Guid,
 * code, name and a validity date span that defaults to the same bounds as the other parameter
 * tables. Parameters refer to it through param_type_id with a restricted delete, so a type in use
 * cannot be removed.
 */
using Sytadex.Nsi.Api.Model.Domain.Param;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param
{
    public class ParamTypeEntityConfiguration : IEntityTypeConfiguration<ParamTypeEntity>
    {
        private const string _tableName = "param_type";
        public void Configure(EntityTypeBuilder<ParamTypeEntity> builder)
        {
            builder.ToTable(_tableName, "nsi");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("param_type_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("param_type_guid").HasDefaultValue(Guid.NewGuid());
            builder.Property(x => x.Begin).HasColumnName("dt_beg").HasColumnType("date").HasDefaultValue(new DateOnly(1900, 1, 1));
            builder.Property(x => x.End).HasColumnName("dt_end").HasColumnType("date").HasDefaultValue(new DateOnly(2222, 1, 1));
            builder.Property(x => x.Code).HasColumnName("code");
            builder.Property(x => x.Name).HasColumnName("name");
        }
    }
}
