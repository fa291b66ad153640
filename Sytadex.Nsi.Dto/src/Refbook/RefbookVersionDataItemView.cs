using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запись данных версии справочника
/// </summary>
public class RefbookVersionDataItemView
{
    /// <summary>
    /// Возвращает или задает значения полей записи по их именам; в JSON пишутся как свойства самой записи
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, object> Extensions { get; set; } = new();
}
