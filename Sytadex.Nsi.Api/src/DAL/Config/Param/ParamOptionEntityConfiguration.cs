/*
 * Maps the selectable options of a parameter onto param_option in the nsi schema. Each option has
 * a code, name, score and validity dates. Every option belongs to one parameter through param_id.
 */
using Sytadex.Nsi.Api.Model.Domain.Param;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config.Param
{
    public class ParamOptionEntityConfiguration : IEntityTypeConfiguration<ParamOptionEntity>
    {
        private const string _tableName = "param_option";
        public void Configure(EntityTypeBuilder<ParamOptionEntity> builder)
        {
            builder.ToTable(_tableName, "nsi");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).HasColumnName("param_option_id").UseIdentityColumn();
            builder.Property(x => x.Guid).HasColumnName("param_option_guid").HasDefaultValue(Guid.NewGuid());
            builder.Property(x => x.Begin).HasColumnName("dt_beg").HasColumnType("date").HasDefaultValue(new DateOnly(1900, 1, 1));
            builder.Property(x => x.End).HasColumnName("dt_end").HasColumnType("date").HasDefaultValue(new DateOnly(2222, 1, 1));
            builder.Property(x => x.Code).HasColumnName("code");
            builder.Property(x => x.Name).HasColumnName("name");
            builder.Property(po => po.Score).HasColumnName("score");

            builder.Property(po => po.ParamId).HasColumnName("param_id");
            // Unlike the other parameter relationships, no delete behavior is set here, so the EF
            // Core convention decides it: cascade when ParamId is non-nullable, ClientSetNull
            // otherwise. The parameter side gets no collection of options.
            builder.HasOne<ParamEntity>(po => po.Param).WithMany().HasForeignKey(po => po.ParamId);
        }
    }
}
