/*
 * A page of PageListTrnItem rows that adds nothing to the generic PageList base beyond fixing its
 * item type.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class PageListTrn : PageList<PageListTrnItem>  {}
