using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Mnn;

/// <summary>
/// Страница записей справочника МНН.
/// </summary>
public class PageListMnn : PageList<Mnn> {}
