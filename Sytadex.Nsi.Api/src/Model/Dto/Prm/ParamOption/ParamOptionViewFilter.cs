using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;

/// <summary>
/// OnlyActual is bool?, which gives three states: unset, false and true.
/// </summary>
public class ParamOptionViewFilter : TermBaseJournalFilter {
    /// <summary>
    /// Поле-идентификатор признака
    /// </summary>
    public int? ParamId { get; set; }

    /// <summary>
    /// Выдать только актуальные
    /// </summary>
    public bool? OnlyActual { get; set; }
}
