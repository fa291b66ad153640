/*
 * Flat row for a paged Trn list. It gives the recipe form as a nullable id and Guid instead of the
 * nested RecipeFormShort that the full Trn record carries.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class PageListTrnItem {
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public DateOnly Begin { get; set; }

    public DateOnly End { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }

    public string? LatinName { get; set; }

    public int? RecipeFormId { get; set; }

    public Guid? RecipeFormGuid { get; set; }
}
