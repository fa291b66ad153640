namespace Sytadex.Nsi.Dto.Esnsi;

/// <summary>
/// Запрос на загрузку данных справочника ЕСНСИ
/// </summary>
public class EsnsiRefbookDownloadRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор справочника
    /// </summary>
    public int Id { get; set; }
}
