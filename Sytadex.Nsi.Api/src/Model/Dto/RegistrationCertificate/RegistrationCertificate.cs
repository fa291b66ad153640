/*
 * Registration certificate reduced to its id and a nullable number string.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RegistrationCertificate;

public class RegistrationCertificate {
    public int Id { get; set; }

    public string? Number { get; set; }
}
