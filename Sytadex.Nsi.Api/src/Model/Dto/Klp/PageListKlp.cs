using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Klp;

/// <summary>
/// Страница записей КЛП.
/// </summary>
public class PageListKlp : PageList<Klp> {}
