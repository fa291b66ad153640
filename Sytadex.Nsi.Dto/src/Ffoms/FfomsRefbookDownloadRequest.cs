namespace Sytadex.Nsi.Dto.Ffoms;

/// <summary>
/// Запрос на загрузку данных справочника ФФОМС
/// </summary>
public class FfomsRefbookDownloadRequest
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string Code { get; set; }
}
