namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос на загрузку версии внутреннего справочника
/// </summary>
public class SytadexRefbookVersionDownloadRequest
{
    /// <summary>
    /// Возвращает версию справочников
    /// </summary>
    public string Version { get; set; }
}
