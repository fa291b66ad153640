namespace Sytadex.Nsi.Api.Model.Dto.Counterparty;

/// <summary>
/// Запись справочника контрагентов.
/// </summary>
public class Counterparty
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
    /// ОГРН
    /// </summary>
    public string? Ogrn { get; set; }

    /// <summary>
    /// ИНН
    /// </summary>
    public string? Inn { get; set; }
}
