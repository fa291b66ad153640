namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Справочник.
/// </summary>
public class RefbookEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Код справочника.
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Идентификатор типа справочника.
    /// </summary>
    public int RefbookTypeId { get; set; }

    /// <summary>
    /// Тип справочника.
    /// </summary>
    public RefbookTypeEntity RefbookType { get; set; } = null!;

    /// <summary>
    /// Версии справочника.
    /// </summary>
    public List<RefbookVersionEntity> Versions { get; set; } = new();

    /// <summary>
    /// Сведения о справочнике ФРНСИ.
    /// </summary>
    public FrnsiRefbookEntity? FrnsiRefbook { get; set; }

    /// <summary>
    /// Вхождения справочника в группы пакетов экспорта.
    /// </summary>
    public List<ExportPackageGroupRefbookEntity> ExportPackageGroupRefbooks { get; set; } = new();
}
