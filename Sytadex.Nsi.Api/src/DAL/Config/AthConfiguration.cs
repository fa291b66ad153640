/*
 * Maps the entity to table ath in schema nsi, with snake_case column names, a key generated by the
 * database, and a parent link into the same table so that rows form a hierarchy. Begin and End are
 * stored as date values. If either is left at its CLR default on insert, the database default
 * applies: 1900-01-01 for Begin and 2222-01-01 for End.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности AthEntity для Entity Framework в PostgreSQL
/// </summary>
public class AthConfiguration : IEntityTypeConfiguration<AthEntity>
{
    public void Configure(EntityTypeBuilder<AthEntity> builder)
    {
        builder.ToTable("ath", "nsi");

        // Первичный ключ
        builder.HasKey(x => x.Id);
        // With UseIdentityColumn, PostgreSQL assigns the key on insert, so new entities should
        // leave Id at zero.
        builder.Property(x => x.Id)
            .HasColumnName("ath_id")
            .UseIdentityColumn();

        // Гуид
        builder.Property(x => x.Guid)
            .HasColumnName("ath_guid")
            .HasDefaultValue(Guid.NewGuid());

        // Дата начала
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));

        // Дата окончания
        builder.Property(x => x.End)
            .HasColumnName("dt_end") 
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));

        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.AthCode)
            .HasColumnName("ath_code");

        builder.Property(x => x.Name)
            .HasColumnName("name");

        builder.Property(x => x.EngName)
            .HasColumnName("eng_name");

        builder.Property(x => x.SortCode)
            .HasColumnName("sort_code");

        builder.Property(x => x.ParentCode)
            .HasColumnName("parent_code");

        // ath_parent_id holds the key of the parent row and is the foreign key for the relation
        // below. Restrict makes the database refuse to delete a row while other rows still name it
        // as their parent.
        builder.Property(x => x.AthParentId)
            .HasColumnName("ath_parent_id");

        // Связь с родительским элементом
        builder.HasOne(m => m.AthParent)
            .WithMany()
            .HasForeignKey(m => m.AthParentId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
