using System.Linq.Expressions;
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности ЖВЛП/НВЛП.
/// </summary>
public class RznGnvlpConfiguration : IEntityTypeConfiguration<RznGnvlpEntity>
{
    /// <summary>
    /// Maps the price registry entity to nsi.rzn_gnvlp. The key is an identity column, so
    /// PostgreSQL assigns rzn_gnvlp_id and the application leaves Id unset on insert. dt_beg and
    /// dt_end are stored as date only, without a time part.
    /// </summary>
    public void Configure(EntityTypeBuilder<RznGnvlpEntity> builder)
    {
        // Указываем таблицу
        builder.ToTable("rzn_gnvlp", "nsi");

        // Первичный ключ
        builder.HasKey(x => x.Id);

        // Настройка первичного ключа
        builder.Property(x => x.Id)
            .HasColumnName("rzn_gnvlp_id")
            .UseIdentityColumn();

        // Уникальный идентификатор записи
        builder.Property(x => x.Guid)
            .HasColumnName("rzn_gnvlp_guid")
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

        // Code, TrnName and MnnName have no explicit column type or length. Their PostgreSQL types
        // follow the CLR property types by Npgsql convention.
        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.TrnName)
            .HasColumnName("trn_name");

        builder.Property(x => x.MnnName)
            .HasColumnName("mnn_name");

        // Код лекарственного препарата или ИМН
        builder.Property(x => x.PackCode)
            .HasColumnName("pack_code");

        builder.Property(x => x.Dosage)
            .HasColumnName("dosage");

        // Количество единиц измерения
        builder.Property(x => x.PackNumber)
            .HasColumnName("pack_number");

        // Наименование единицы измерения
        builder.Property(x => x.Pack)
            .HasColumnName("pack");

        // Форма выпуска
        builder.Property(x => x.DrugForm)
            .HasColumnName("drug_form");

        // Сегмент
        builder.Property(x => x.Segment)
            .HasColumnName("segment");

        // EF Core omits a column with a configured default when the property still holds its CLR
        // default, here 0. The database then stores year 1900, which lines up with the 1900-01-01
        // default of dt_beg.
        builder.Property(x => x.Year)
            .HasColumnName("year")
            .HasDefaultValue(1900);

        // An unset Month is stored as 1, so an unset period reads as January 1900 rather than
        // month 0.
        builder.Property(x => x.Month)
            .HasColumnName("month")
            .HasDefaultValue(1);

        builder.Property(x => x.Series)
            .HasColumnName("series");

        // Фасовка
        builder.Property(x => x.PackCount)
            .HasColumnName("pack_count");

        // Предельная цена производителя, руб.
        builder.Property(x => x.ManufacturePrice)
            .HasColumnName("manufacture_price");

        // Цена закупки, руб.
        builder.Property(x => x.PurchasePrice)
            .HasColumnName("purchare_price");

        // Цена предельной (максимальной) оптовой надбавки, руб.
        builder.Property(x => x.RetailPrice)
            .HasColumnName("retail_price");

        // Предельная (максимальная) отпускная цена производителя, руб.
        builder.Property(x => x.Summa)
            .HasColumnName("summa");

        // Номер СВУ
        builder.Property(x => x.VendorCode)
            .HasColumnName("vendor_code");

        // Примечание
        builder.Property(x => x.Comment)
            .HasColumnName("comment");

        // Организация, представившая документы
        builder.Property(x => x.SourceOrganization)
            .HasColumnName("source_organization");

        // Штриход упаковки
        builder.Property(x => x.Ean)
            .HasColumnName("ean");

        // Предельная цена производителя, руб.
        builder.Property(x => x.MaxManufacturedPrice)
            .HasColumnName("max_manufactured_price");

        // Срок действия цен на жизненно необходимые и важнейшие лекарственные препараты
        builder.Property(x => x.ExpirationTerm)
            .HasColumnName("expiration_term");

        // Наименование заказчика организация, подавшая документы в Минпромторг(Заявитель всегда)
        builder.Property(x => x.ClientName)
            .HasColumnName("client_name");

        // Наименование производителя лекарственного препарата
        builder.Property(x => x.ManufactureName)
            .HasColumnName("manufacture_name");

        // Наименование расфасовщика
        builder.Property(x => x.PackerName)
            .HasColumnName("packer_name");

        // Регистрационный номер
        builder.Property(x => x.RegistrationNumber)
            .HasColumnName("registration_number");

        // Unlike dt_beg and dt_end, RegistrationDate gets no explicit column type. Its PostgreSQL
        // type follows the property's CLR type.
        builder.Property(x => x.RegistrationDate)
            .HasColumnName("registration_date");
    }
}
