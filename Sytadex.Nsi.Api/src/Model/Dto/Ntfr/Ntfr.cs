/*
 * Full Ntfr entry with validity dates, code and name. Its parent is held three ways: ParentCode, a
 * nullable NtfrParentId, and an optional nested NtfrShort.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class Ntfr
{
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public DateOnly Begin { get; set; }

    public DateOnly End { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }

    public string? ParentCode { get; set; }

    public int? NtfrParentId { get; set; }
    public NtfrShort? NtfrParent { get; set; }
}
