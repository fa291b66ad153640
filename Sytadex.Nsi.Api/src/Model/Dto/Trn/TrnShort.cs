/*
 * Compact Trn reference that holds only id, code and name.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Trn;

public class TrnShort {
    public int Id { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }
}
