using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiFfoms;

/// <summary>
/// Версия федерального пакета справочников ФФОМС
/// </summary>
public class FfomsFedPackDictionaryVersionFedPackDictionaryVersionResponse
{
    /// <summary>
    /// Возвращает или задает идентификатор федерального пакета
    /// </summary>
    public int FedPackId { get; set; }

    /// <summary>
    /// Возвращает или задает справочники пакета
    /// </summary>
    public List<FfomsFedPackDictionaryVersionFedPackDictionaryVersionItemResponse> DictionaryVersions { get; set; }
}
