/*
 * Compact Ntfr reference that holds only id, code and name.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class NtfrShort {
    public int Id { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }
}
