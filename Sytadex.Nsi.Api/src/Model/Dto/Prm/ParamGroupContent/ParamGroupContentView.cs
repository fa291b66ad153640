namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;

/// <summary>
/// Pairs ParamId with the parameter's code, name and end date. ParamEnd is a plain DateOnly and so
/// is never null.
/// </summary>
public class ParamGroupContentView{
	public int Id { get; set; }

	public Guid Guid { get; set; }

	/// <summary>
	/// Поле-идентификатор типизированного признака
	/// </summary>
	public int ParamId { get; set; }

	public string? ParamCode { get; set; }

	/// <summary>
	/// Наименование признака
	/// </summary>
	public string? ParamName { get; set; }
	/// <summary>
	/// Дата окончания признака
	/// </summary>
	public DateOnly ParamEnd { get; set; }

	/// <summary>
	/// Поле-идентификатор группы признаков
	/// </summary>
	public int ParamGroupId { get; set; }

	/// <summary>
	/// Наименование ЖВП
	/// </summary>
	public string? VitalParamName { get; set; }
	public int SortOrder { get; set; }
}
