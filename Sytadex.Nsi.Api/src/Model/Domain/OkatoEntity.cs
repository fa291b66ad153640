namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет запись классификатора ОКАТО.
/// </summary>
public class OkatoEntity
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
    /// Возвращает или задает наименование объекта.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Возвращает или задает код ОКАТО.
    /// </summary>
    public string? OkatoCode { get; set; }

    /// <summary>
    /// Возвращает или задает уровень.
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// Возвращает или задает наименование центра.
    /// </summary>
    public string? CenterName { get; set; }

    /// <summary>
    /// Возвращает или задает код субъекта.
    /// </summary>
    public string? SubjectCode { get; set; }

    /// <summary>
    /// Возвращает или задает код района.
    /// </summary>
    public string? AreaCode { get; set; }

    /// <summary>
    /// Возвращает или задает код сельсовета.
    /// </summary>
    public string? VillageCode { get; set; }

    /// <summary>
    /// Возвращает или задает код населенного пункта.
    /// </summary>
    public string? SettlementCode { get; set; }

    /// <summary>
    /// Возвращает или задает примечание.
    /// </summary>
    public string? Note { get; set; }
}
