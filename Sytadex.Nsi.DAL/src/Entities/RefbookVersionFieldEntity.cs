namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Поле (колонка) версии справочника.
/// </summary>
public class RefbookVersionFieldEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор версии справочника.
    /// </summary>
    public int RefbookVersionId { get; set; }

    /// <summary>
    /// Версия справочника.
    /// </summary>
    public RefbookVersionEntity RefbookVersion { get; set; } = null!;

    /// <summary>
    /// Имя колонки.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Тип данных колонки в БД.
    /// </summary>
    public string? DataType { get; set; }

    /// <summary>
    /// Описание.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Признак обязательности.
    /// </summary>
    public bool IsRequired { get; set; }

    /// <summary>
    /// Код справочника, на который ссылается поле.
    /// </summary>
    public string? ForeignTableName { get; set; }

    /// <summary>
    /// Примечание.
    /// </summary>
    public string? Note { get; set; }
}
