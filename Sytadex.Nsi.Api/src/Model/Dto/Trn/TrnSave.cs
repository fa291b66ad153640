/*
 * Fields supplied to save a Trn entry, with the recipe form given only by its nullable id.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class TrnSave {
    public string? Code { get; set; }

    public string? Name { get; set; }

    public string? LatinName { get; set; }

    public int? RecipeFormId { get; set; }
}
