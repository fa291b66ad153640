/*
 * Maps countries onto the nsi.country table for Entity Framework Core, giving each property an
 * explicit column name. The key, guid and both validity dates are left for the database to fill
 * when the entity leaves them unset.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности CountryEntity (страны) для таблицы nsi.country.
/// </summary>
public class CountryConfiguration : IEntityTypeConfiguration<CountryEntity>
{
    public void Configure(EntityTypeBuilder<CountryEntity> builder)
    {
        builder.ToTable("country", "nsi");
        builder.HasKey(x => x.Id);
        // New entities should keep Id at 0 so the identity column assigns it.
        builder.Property(x => x.Id)
            .HasColumnName("country_id")
            .UseIdentityColumn();

        // PostgreSQL generates a fresh uuid for each row left without one.
        builder.Property(x => x.Guid)
            .HasColumnName("country_guid")
            .HasDefaultValueSql("gen_random_uuid()");

        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

        // An End left at default(DateOnly) is omitted from the INSERT and stored as 2222-01-01.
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
