using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Setting;

/// <summary>
/// Данные настройки. Хранятся в JSON; свойство "!t" указывает производный тип
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(SettingDataAuditLogVacuum), nameof(SettingDataAuditLogVacuum))]
public class SettingDataBase
{
}
