namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;

public class ParamGroupSave {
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
	public string? Code { get; set; }

	/// <summary>
	/// Наименование
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Описание
	/// </summary>
	public string? Description { get; set; }
	/// <summary>
	/// Plain bool, so a payload that omits it yields false.
	/// </summary>
	public bool IsDisplayable { get; set; }
}
