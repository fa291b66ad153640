/*
 * Maps the trn entity to a table in the nsi schema. Its columns are an identity key, a Guid, a
 * date-only validity range, code, name and Latin name. It also has a foreign key to a recipe form.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class TrnConfiguration : IEntityTypeConfiguration<TrnEntity>
{
    public void Configure(EntityTypeBuilder<TrnEntity> builder)
    {
        builder.ToTable("trn", "nsi");
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
            .HasColumnName("trn_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("trn_guid")
            .HasDefaultValue(System.Guid.NewGuid());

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

        builder.Property(x => x.LatinName)
            .HasColumnName("latin_name");

        builder.Property(x => x.RecipeFormId)
            .HasColumnName("recipe_form_id");

        // WithMany() with no argument leaves the recipe form without a back-collection. The key
        // targets the form's primary key, and Restrict blocks deleting a form still referenced by
        // a row here.
        builder.HasOne(m => m.RecipeForm)
            .WithMany()
            .HasForeignKey(m => m.RecipeFormId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
