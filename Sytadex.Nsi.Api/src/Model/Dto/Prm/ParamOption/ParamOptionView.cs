namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;

/// <summary>
/// Option row in which Code and Name start empty and Score is a plain int that defaults to 0.
/// </summary>
public class ParamOptionView {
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
	/// Код варианта значения признака
	/// </summary>
	public string Code { get; set; } = string.Empty;

	/// <summary>
	/// Примечание
	/// </summary>
	public string Name { get; set; } = string.Empty;

	/// <summary>
	/// Доступный диапазон значений
	/// </summary>
	public int Score { get; set; }
}
