namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет запись справочника анатомо-терапевтическо-химической классификации (АТХ).
/// </summary>
public class AthEntity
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
    /// Возвращает или задает код АТХ.
    /// </summary>
    public string? AthCode { get; set; }

    /// <summary>
    /// Возвращает или задает наименование объекта.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Возвращает или задает английское наименование.
    /// </summary>
    public string? EngName { get; set; }

    /// <summary>
    /// Возвращает или задает код сортировки.
    /// </summary>
    public string? SortCode { get; set; }

    /// <summary>
    /// Возвращает или задает код родительской записи.
    /// </summary>
    public string? ParentCode { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор родительской записи.
    /// </summary>
    public int? AthParentId { get; set; }

    /// <summary>
    /// Возвращает или задает родительскую запись.
    /// </summary>
    public AthEntity? AthParent { get; set; }
}
