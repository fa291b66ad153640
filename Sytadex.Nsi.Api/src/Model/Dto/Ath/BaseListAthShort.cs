namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Список записей справочника АТХ (короткая модель).
/// </summary>
public class BaseListAthShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<AthShort>? Items { get; set; }
}
