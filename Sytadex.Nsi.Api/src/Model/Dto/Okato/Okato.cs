/*
 * Full Okato entry with validity dates, name, code, center name and note. It also keeps the
 * subject, area, village and settlement component codes separately, all nullable. Level is a plain
 * int that is zero when unset.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Okato;

public class Okato {
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public DateOnly Begin { get; set; }

    public DateOnly End { get; set; }

    public string? Name { get; set; }

    public string? OkatoCode { get; set; }

    public int Level { get; set; }

    public string? CenterName { get; set; }

    public string? SubjectCode { get; set; }

    public string? AreaCode { get; set; }

    public string? VillageCode { get; set; }

    public string? SettlementCode { get; set; }

    public string? Note { get; set; }
}
