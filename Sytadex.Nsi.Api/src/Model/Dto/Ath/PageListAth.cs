using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Страница записей справочника АТХ в плоском виде.
/// </summary>
public class PageListAth : PageList<PageListAthItem> {}
