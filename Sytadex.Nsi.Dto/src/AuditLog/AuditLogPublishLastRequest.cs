namespace Sytadex.Nsi.Dto.AuditLog;

/// <summary>
/// Запрос публикации последней записи
/// </summary>
public class AuditLogPublishLastRequest
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string RefbookCode { get; set; }

    /// <summary>
    /// Идентификатор записи справочника
    /// </summary>
    public int RefbookPk { get; set; }
}
