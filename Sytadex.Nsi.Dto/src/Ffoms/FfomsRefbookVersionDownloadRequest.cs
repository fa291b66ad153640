namespace Sytadex.Nsi.Dto.Ffoms;

/// <summary>
/// Запрос на загрузку данных версий справочника ФФОМС
/// </summary>
public class FfomsRefbookVersionDownloadRequest
{
    /// <summary>
    /// Возвращает версию выгрузки справочников ФФОМС для загрузки
    /// </summary>
    public string Version { get; set; }
}
