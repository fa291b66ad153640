/*
 * Okato reference without Guid, dates, center name or note that keeps the level and every
 * component code.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Okato;

public class OkatoShort {
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? OkatoCode { get; set; }

    public int Level { get; set; }

    public string? SubjectCode { get; set; }

    public string? AreaCode { get; set; }

    public string? VillageCode { get; set; }

    public string? SettlementCode { get; set; }
}
