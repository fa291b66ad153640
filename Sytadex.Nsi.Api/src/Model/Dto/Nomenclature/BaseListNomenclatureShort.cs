/*
 * Wraps a sequence of NomenclatureShort records in one Items property, which must be set at
 * construction but may be null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Nomenclature;

public class BaseListNomenclatureShort {
	public required IEnumerable<NomenclatureShort>? Items { get; set; }
}
