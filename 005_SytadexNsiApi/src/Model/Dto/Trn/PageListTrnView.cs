using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Trn;

/// <summary>
/// The full path names the Trn class, because its namespace is also called Trn.
/// </summary>
public class PageListTrnView : PageList<Api.Model.Dto.Trn.Trn>  {}
