using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Nomenclature;

/// <summary>
/// Страница позиций номенклатуры.
/// </summary>
public class PageListNomenclature : PageList<Nomenclature> {}
