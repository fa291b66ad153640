/*
 * Wraps RecipeFormShort records in one Items property, which must be set at construction but may
 * be null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RecipeForm;

public class BaseListRecipeFormShort {
	public required IEnumerable<RecipeFormShort>? Items { get; set; }
}
