namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;

/// <summary>
/// Links ParamId to ParamGroupId. SortOrder is an unchecked int, so duplicate values pass through.
/// </summary>
public class ParamGroupContentSave {
	/// <summary>
	/// Идентификатор типизированного признака
	/// </summary>
	public int ParamId { get; set; }

	/// <summary>
	/// Идентификатор группы
	/// </summary>
	public int ParamGroupId { get; set; }

	/// <summary>
	/// Порядок
	/// </summary>
	public int SortOrder { get; set; }
}
