namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Запись справочника АТХ с родительской записью.
/// </summary>
public class Ath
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
    /// Код АТХ
    /// </summary>
    public string? AthCode { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Английское наименование
    /// </summary>
    public string? EngName { get; set; }

    /// <summary>
    /// Код сортировки
    /// </summary>
    public string? SortCode { get; set; }

    /// <summary>
    /// Код родительской записи
    /// </summary>
    public string? ParentCode { get; set; }

    /// <summary>
    /// Идентификатор родительской записи
    /// </summary>
    public int? AthParentId { get; set; }

    /// <summary>
    /// Родительская запись
    /// </summary>
    public AthShort? AthParent { get; set; }
}
