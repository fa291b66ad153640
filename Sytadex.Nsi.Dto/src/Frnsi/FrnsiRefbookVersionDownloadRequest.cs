namespace Sytadex.Nsi.Dto.Frnsi;

/// <summary>
/// Запрос на загрузку версий данных ФРНСИ
/// </summary>
public class FrnsiRefbookVersionDownloadRequest
{
    /// <summary>
    /// Возвращает версию выгрузки справочников ФРНСИ для загрузки
    /// </summary>
    public string Version { get; set; }
}
