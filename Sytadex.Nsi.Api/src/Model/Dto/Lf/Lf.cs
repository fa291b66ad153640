namespace Sytadex.Nsi.Api.Model.Dto.Lf;

/// <summary>
/// Запись справочника лекарственных форм.
/// </summary>
public class Lf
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
    /// Полное наименование
    /// </summary>
    public string? FullName { get; set; }

    /// <summary>
    /// Латинское наименование
    /// </summary>
    public string? LatinName { get; set; }
}
