/*
 * Maps the vendor entity to the nsi.rzn_vendor table for Entity Framework Core, which calls
 * Configure once while building the model; Id becomes a database-generated identity key, the
 * record GUID and validity dates get database defaults, and code, name, INN and address are plain
 * renamed columns.
 */
using System.Linq.Expressions;
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности название поставщика лекарственного препарата.
/// </summary>
public class RznVendorConfiguration : IEntityTypeConfiguration<RznVendorEntity>
{
    /// <summary>
    /// EF Core leaves a defaulted column out of the INSERT only while the property still holds its
    /// CLR default, so a vendor saved with Begin and End unset is stored as valid from 1900-01-01
    /// to 2222-01-01.
    /// </summary>
    public void Configure(EntityTypeBuilder<RznVendorEntity> builder)
    {
        // Указываем таблицу
        builder.ToTable("rzn_vendor", "nsi");

        // Первичный ключ
        builder.HasKey(x => x.Id);

        // Настройка первичного ключа
        builder.Property(x => x.Id)
            .HasColumnName("rzn_vendor_id")
            .UseIdentityColumn();

        // Уникальный идентификатор записи
        builder.Property(x => x.Guid)
            .HasColumnName("rzn_vendor_guid")
            .HasDefaultValue(System.Guid.NewGuid());

        // Дата начала действия
        builder.Property(x => x.Begin)
            .HasColumnType("date")
            .HasColumnName("dt_beg")
            .HasDefaultValue(new System.DateOnly(1900, 1, 1));

        // Дата окончания действия
        builder.Property(x => x.End)
            .HasColumnType("date")
            .HasColumnName("dt_end")
            .HasDefaultValue(new System.DateOnly(2222, 1, 1));

        // Код в СВУ
        builder.Property(x => x.Code)
            .HasColumnName("code");

        // Сокращенное наименование
        builder.Property(x => x.Name)
            .HasColumnName("name");

        // ИНН
        builder.Property(x => x.Inn)
            .HasColumnName("inn");

        // Адрес
        builder.Property(x => x.Address)
            .HasColumnName("address");
    }
}
