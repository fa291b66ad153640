namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет группу изделий медицинского назначения.
/// </summary>
public class ImnGroupEntity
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
    /// Возвращает или задает идентификатор родительской группы.
    /// </summary>
    public int? ImnGroupParentId { get; set; }

    /// <summary>
    /// Возвращает или задает родительскую группу.
    /// </summary>
    public ImnGroupEntity? ImnGroupParent { get; set; }
}
