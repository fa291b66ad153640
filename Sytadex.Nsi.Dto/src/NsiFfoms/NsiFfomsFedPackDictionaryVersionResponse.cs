using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiFfoms;

/// <summary>
/// Ответ со списком версий федеральных пакетов справочников ФФОМС
/// </summary>
public class NsiFfomsFedPackDictionaryVersionResponse
{
    /// <summary>
    /// Возвращает или задает версии федеральных пакетов
    /// </summary>
    public List<FfomsFedPackDictionaryVersionFedPackDictionaryVersionResponse> FedPackDictionaryVersions { get; set; }
}
