/*
 * Flat display row for a parameter. Its data type, parameter type and vital parameter appear only
 * as name strings that default to empty, not null. It carries a Sort value that the full Param
 * record lacks.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Prm.Param;

public class ParamView{
	public int Id { get; set; }

	public Guid Guid { get; set; }

	public DateOnly Begin { get; set; }

	public DateOnly End { get; set; }

	public int Sort { get; set; }

	public string Code { get; set; } = string.Empty;

	public string Name { get; set; } = string.Empty;

	public string NsiDataTypeName { get; set; } = string.Empty;

	public string ParamTypeName { get; set; } = string.Empty;

	public string VitalParamName { get; set; } = string.Empty;

	public string? OptionCodeList { get; set; }
}
