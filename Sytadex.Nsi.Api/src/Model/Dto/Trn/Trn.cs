/*
 * Full Trn entry with validity dates, code, name and LatinName. Its recipe form is held both as a
 * nullable RecipeFormId and as a nested RecipeFormShort.
 */
using Sytadex.Nsi.Api.Model.Dto.RecipeForm;

namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class Trn {
	public int Id { get; set; }

	public Guid Guid { get; set; }

	public DateOnly Begin { get; set; }

	public DateOnly End { get; set; }

	public string? Code { get; set; }

	public string? Name { get; set; }

	public string? LatinName { get; set; }
	public int? RecipeFormId { get; set; }
    public RecipeFormShort RecipeForm { get; set; }
}
