namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;

/// <summary>
/// Unlike ParamGroupSave, Description here starts empty rather than null, and there is no
/// IsDisplayable.
/// </summary>
public class ParamGroupView {
	public int Id { get; set; }

	public Guid Guid { get; set; }

	/// <summary>
	/// Дата начала действия
	/// </summary>
	public DateOnly Begin { get; set; }

	/// <summary>
	/// Дата окончания
	/// </summary>
	public DateOnly End { get; set; }

	/// <summary>
	/// Код
	/// </summary>
	public string Code { get; set; } = string.Empty;
    
	/// <summary>
	/// Наименование
	/// </summary>
	public string Name { get; set; } = string.Empty;
    
	/// <summary>
	/// Описание
	/// </summary>
	public string Description { get; set; } = string.Empty;
}
