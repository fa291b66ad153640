namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет запись реестра предельных отпускных цен ЖНВЛП.
/// </summary>
public class RznGnvlpEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает уникальный идентификатор, ассоциированный с объектом.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает дату начала действия объекта.
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания действия объекта.
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Возвращает или задает код объекта.
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Возвращает или задает торговое наименование.
    /// </summary>
    public string? TrnName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование МНН.
    /// </summary>
    public string? MnnName { get; set; }

    /// <summary>
    /// Возвращает или задает код лекарственного препарата.
    /// </summary>
    public string? PackCode { get; set; }

    /// <summary>
    /// Возвращает или задает дозировку.
    /// </summary>
    public string? Dosage { get; set; }

    /// <summary>
    /// Возвращает или задает количество единиц измерения.
    /// </summary>
    public decimal? PackNumber { get; set; }

    /// <summary>
    /// Возвращает или задает наименование единицы измерения.
    /// </summary>
    public string? Pack { get; set; }

    /// <summary>
    /// Возвращает или задает форму выпуска.
    /// </summary>
    public string? DrugForm { get; set; }

    /// <summary>
    /// Возвращает или задает сегмент.
    /// </summary>
    public string? Segment { get; set; }

    /// <summary>
    /// Возвращает или задает год.
    /// </summary>
    public int Year { get; set; }

    /// <summary>
    /// Возвращает или задает месяц.
    /// </summary>
    public int Month { get; set; }

    /// <summary>
    /// Возвращает или задает серию.
    /// </summary>
    public string? Series { get; set; }

    /// <summary>
    /// Возвращает или задает фасовку.
    /// </summary>
    public string? PackCount { get; set; }

    /// <summary>
    /// Возвращает или задает предельную цену производителя.
    /// </summary>
    public decimal? ManufacturePrice { get; set; }

    /// <summary>
    /// Возвращает или задает цену закупки.
    /// </summary>
    public decimal? PurchasePrice { get; set; }

    /// <summary>
    /// Возвращает или задает предельную оптовую надбавку.
    /// </summary>
    public decimal? RetailPrice { get; set; }

    /// <summary>
    /// Возвращает или задает предельную отпускную цену.
    /// </summary>
    public decimal? Summa { get; set; }

    /// <summary>
    /// Возвращает или задает номер поставщика.
    /// </summary>
    public string? VendorCode { get; set; }

    /// <summary>
    /// Возвращает или задает примечание.
    /// </summary>
    public string? Comment { get; set; }

    /// <summary>
    /// Возвращает или задает организацию, представившую документы.
    /// </summary>
    public string? SourceOrganization { get; set; }

    /// <summary>
    /// Возвращает или задает штрихкод упаковки.
    /// </summary>
    public string? Ean { get; set; }

    /// <summary>
    /// Возвращает или задает предельную цену производителя.
    /// </summary>
    public decimal? MaxManufacturedPrice { get; set; }

    /// <summary>
    /// Возвращает или задает срок действия цен.
    /// </summary>
    public string? ExpirationTerm { get; set; }

    /// <summary>
    /// Возвращает или задает наименование заявителя.
    /// </summary>
    public string? ClientName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование производителя.
    /// </summary>
    public string? ManufactureName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование фасовщика.
    /// </summary>
    public string? PackerName { get; set; }

    /// <summary>
    /// Возвращает или задает регистрационный номер.
    /// </summary>
    public string? RegistrationNumber { get; set; }

    /// <summary>
    /// Возвращает или задает дату регистрации.
    /// </summary>
    public DateOnly? RegistrationDate { get; set; }
}
