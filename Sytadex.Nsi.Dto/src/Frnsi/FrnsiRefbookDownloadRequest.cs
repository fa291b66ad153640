namespace Sytadex.Nsi.Dto.Frnsi;

/// <summary>
/// Запрос на загрузку данных справочника ФРНСИ
/// </summary>
public class FrnsiRefbookDownloadRequest
{
    /// <summary>
    /// Возвращает или задает OID справочника
    /// </summary>
    public string Oid { get; set; }
}
