/*
 * Fields supplied to save an Ntfr entry, with the parent given only by its id.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class NtfrSave {
    public string? Code { get; set; }

    public string? Name { get; set; }

    public int? NtfrParentId { get; set; }
}
