using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;

/// <summary>
/// Adds an optional ParamGroupId criterion to narrow rows to one group.
/// </summary>
public class ParamGroupContentViewFilter : TermBaseJournalFilter{
    /// <summary>
    /// Поле-идентификатор группы признаков
    /// </summary>
    public int? ParamGroupId { get; set; }
}
