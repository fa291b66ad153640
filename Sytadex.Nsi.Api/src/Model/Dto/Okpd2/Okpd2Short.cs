/*
 * Compact Okpd2 reference that holds only id, code and name.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Okpd2;

public class Okpd2Short {
    public int Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
}
