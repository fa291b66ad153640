/*
 * A page of PageListNtfrItem rows that adds nothing to the generic PageList base beyond fixing its
 * item type.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class PageListNtfr : PageList<PageListNtfrItem>  {}
