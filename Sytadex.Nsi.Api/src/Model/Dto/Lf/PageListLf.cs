using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Lf;

/// <summary>
/// Страница записей справочника лекарственных форм.
/// </summary>
public class PageListLf : PageList<Lf> {}
