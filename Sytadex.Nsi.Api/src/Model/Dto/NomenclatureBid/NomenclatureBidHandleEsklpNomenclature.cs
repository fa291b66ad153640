namespace Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;

/// <summary>
/// Обработка заявки по коду КЛП из ЕСКЛП.
/// </summary>
public class NomenclatureBidHandleEsklpNomenclature
{
    /// <summary>
    /// Код КЛП
    /// </summary>
    public string? KlpCode { get; set; }
}
