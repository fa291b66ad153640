namespace Sytadex.Nsi.Api.Model.Dto.Ftg;

/// <summary>
/// Список записей справочника фармакотерапевтических групп (короткая модель).
/// </summary>
public class BaseListFtgShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<FtgShort>? Items { get; set; }
}
