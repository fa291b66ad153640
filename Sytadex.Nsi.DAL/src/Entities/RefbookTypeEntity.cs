namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Тип справочника (источник справочника).
/// </summary>
public class RefbookTypeEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Наименование типа.
    /// </summary>
    public string? Name { get; set; }
}
