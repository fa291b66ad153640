/*
 * Wraps TrnShort records in one Items property, which must be set at construction but may be null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class BaseListTrnShort {
    public required IEnumerable<TrnShort>? Items { get; set; }
}
