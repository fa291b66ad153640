namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет запись справочника НТФР.
/// </summary>
public class NtfrEntity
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
    /// Возвращает или задает наименование объекта.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Возвращает или задает код родительской записи.
    /// </summary>
    public string? ParentCode { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор родительской записи.
    /// </summary>
    public int? NtfrParentId { get; set; }

    /// <summary>
    /// Возвращает или задает родительскую запись.
    /// </summary>
    public NtfrEntity? NtfrParent { get; set; }
}
