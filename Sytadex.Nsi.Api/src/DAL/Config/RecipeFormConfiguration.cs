/*
 * Maps the recipe form entity to the table nsi.recipe_form for Entity Framework Core, with an
 * identity key named recipe_form_id, a guid, a date range with database defaults, and code and
 * name columns.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class RecipeFormConfiguration : IEntityTypeConfiguration<RecipeFormEntity>
{
    public void Configure(EntityTypeBuilder<RecipeFormEntity> builder)
    {
        builder.ToTable("recipe_form", "nsi");
        builder.HasKey(x => x.Id);
        // The database fills the key on insert, and EF Core reads the generated value back into Id
        // after SaveChanges.
        builder.Property(x => x.Id)
            .HasColumnName("recipe_form_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("recipe_form_guid")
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
    }
}
