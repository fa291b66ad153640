namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос на выгрузку версии внутреннего справочника в МИС
/// </summary>
public class SytadexRefbookVersionUnloadToMisRequest
{
    /// <summary>
    /// Возвращает версию справочников
    /// </summary>
    public string Version { get; set; }

}
