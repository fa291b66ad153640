/*
 * A page whose items are full Ntfr records, each with an optional nested parent, unlike the flat
 * rows in PageListNtfr.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class PageListNtfrView : PageList<Ntfr>  {}
