namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;

// Объект для передачи в method Save (параметры для добавления или изменения).
public class ParamOptionSave {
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
	/// Доступный диапазон значений
	/// </summary>
	public int Score { get; set; }
	/// <summary>
	/// ParamId is a plain int, so an omitted value arrives as 0 rather than null.
	/// </summary>
	public int ParamId { get; set; }
}
