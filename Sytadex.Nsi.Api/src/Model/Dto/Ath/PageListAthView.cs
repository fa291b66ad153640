using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Страница записей справочника АТХ с родительскими записями.
/// </summary>
public class PageListAthView : PageList<Ath> {}
