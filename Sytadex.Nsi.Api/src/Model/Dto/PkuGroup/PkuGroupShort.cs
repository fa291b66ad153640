/*
 * Compact Pku group reference that holds only id, code and name.
 */
namespace Sytadex.Nsi.Api.Model.Dto.PkuGroup;

public class PkuGroupShort {
    public int Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
}
