/*
 * Compact recipe form reference that holds only id, code and name.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RecipeForm;

public class RecipeFormShort {
    public int Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
}
