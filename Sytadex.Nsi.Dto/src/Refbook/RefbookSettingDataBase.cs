using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sytadex.Nsi.Dto.Mis.Refbook;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Настройки справочника. Хранятся в JSON; свойство "!t" указывает производный тип
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(RefbookSettingDataExternal), nameof(RefbookSettingDataExternal))]
[JsonDerivedType(typeof(RefbookSettingDataMis), nameof(RefbookSettingDataMis))]
public class RefbookSettingDataBase
{
    /// <summary>
    /// Возвращает или задает версии, которые запрещено удалять
    /// </summary>
    public List<RefbookVersionShort> NonRemovableRefbookVersions { get; set; }

    /// <summary>
    /// Возвращает или задает количество хранимых версий
    /// </summary>
    public int? LimitVersionsToStorage { get; set; }
}
