/*
 * Maps the unit entity to a table in the nsi schema with an identity key, a Guid, a date-only
 * validity range and its code and name variants. No relationships are declared.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class UnitConfiguration : IEntityTypeConfiguration<UnitEntity>
{
    public void Configure(EntityTypeBuilder<UnitEntity> builder)
    {
        builder.ToTable("unit", "nsi");
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("unit_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("unit_guid")
            .HasDefaultValue(System.Guid.NewGuid());

        // As in the other configurations, Begin and End are date columns. Their defaults apply
        // when the property is left at its CLR default on insert.
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new System.DateOnly(2222, 1, 1));
        
        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.Name)
            .HasColumnName("name");

        builder.Property(x => x.FullName)
            .HasColumnName("full_name");

        builder.Property(x => x.PrintName)
            .HasColumnName("print_name");

        // The Type property is stored in a column named measurement, not type.
        builder.Property(x => x.Type)
            .HasColumnName("measurement");
    }
}
