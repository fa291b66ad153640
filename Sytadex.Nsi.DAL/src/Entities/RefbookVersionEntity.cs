namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Версия справочника.
/// </summary>
public class RefbookVersionEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор справочника.
    /// </summary>
    public int RefbookId { get; set; }

    /// <summary>
    /// Справочник.
    /// </summary>
    public RefbookEntity Refbook { get; set; } = null!;

    /// <summary>
    /// Мажорная часть номера версии.
    /// </summary>
    public int Major { get; set; }

    /// <summary>
    /// Минорная часть номера версии.
    /// </summary>
    public int Minor { get; set; }

    /// <summary>
    /// Дата создания.
    /// </summary>
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Дата публикации.
    /// </summary>
    public DateTime? PublishDate { get; set; }

    /// <summary>
    /// Поля версии.
    /// </summary>
    public List<RefbookVersionFieldEntity> Fields { get; set; } = new();

    /// <summary>
    /// Метаданные версии.
    /// </summary>
    public List<RefbookVersionMetaEntity> RefbookVersionMetas { get; set; } = new();
}
