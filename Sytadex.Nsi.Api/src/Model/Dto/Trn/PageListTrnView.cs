using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Trn;

/// <summary>
/// Page of full Trn objects, each with a nested RecipeForm.
/// </summary>
public class PageListTrnView : PageList<Trn>  {}
