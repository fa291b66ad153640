using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Варианты получения файла
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum RefbookVersionDataDownloadTypeEnum
{
    /// <summary>
    /// Json is 0, so an unset value of this enum means Json.
    /// </summary>
    Json = 0,
    Csv,
    Xml
}
