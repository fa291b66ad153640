namespace Sytadex.Nsi.Api.Model.Dto.Mnn;

/// <summary>
/// Запись справочника МНН.
/// </summary>
public class Mnn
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
    /// Латинское наименование
    /// </summary>
    public string? LatinName { get; set; }

    /// <summary>
    /// Примечание
    /// </summary>
    public string? Note { get; set; }
}
