namespace Sytadex.Nsi.Api.Model.Dto.Lf;

/// <summary>
/// Список записей справочника лекарственных форм (короткая модель).
/// </summary>
public class BaseListLfShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<LfShort>? Items { get; set; }
}
