namespace Sytadex.Nsi.Api.Model.Dto.Nomenclature;

/// <summary>
/// Строка грида номенклатуры; наименования связанных записей приходят строками.
/// </summary>
public class NomenclatureView
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Глобальный идентификатор
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Дата начала действия
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Дата окончания
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Идентификатор НТФР
    /// </summary>
    public int? NtfrId { get; set; }

    /// <summary>
    /// Наименование НТФР
    /// </summary>
    public string? NtfrName { get; set; }

    /// <summary>
    /// Идентификатор торгового наименования
    /// </summary>
    public int? TrnId { get; set; }

    /// <summary>
    /// Торговое наименование
    /// </summary>
    public string? TrnName { get; set; }

    /// <summary>
    /// Идентификатор МНН
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Наименование МНН
    /// </summary>
    public string? MnnName { get; set; }

    /// <summary>
    /// Идентификатор лекарственной формы
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Наименование лекарственной формы
    /// </summary>
    public string? LfName { get; set; }

    /// <summary>
    /// Идентификатор группы ПКУ
    /// </summary>
    public int? PkuGroupId { get; set; }

    /// <summary>
    /// Наименование группы ПКУ
    /// </summary>
    public string? PkuGroupName { get; set; }

    /// <summary>
    /// Дозировка
    /// </summary>
    public string? DlsCount { get; set; }

    /// <summary>
    /// Число ед.д.лек.ф. в упаковке
    /// </summary>
    public int LfCount { get; set; }

    /// <summary>
    /// Наименование производителя
    /// </summary>
    public string? ProducerName { get; set; }

    /// <summary>
    /// Страна производителя
    /// </summary>
    public string? ProducerCountryName { get; set; }

    /// <summary>
    /// ГНВЛП
    /// </summary>
    public bool IsGnvlp { get; set; }

    /// <summary>
    /// Код объекта справочника clKLP
    /// </summary>
    public string? KlpCode { get; set; }

    /// <summary>
    /// Код объекта справочника NUTRITION
    /// </summary>
    public string? NutritionCode { get; set; }

    /// <summary>
    /// Код объекта справочника clmKTRU
    /// </summary>
    public string? MedDeviceKtruCode { get; set; }
}
