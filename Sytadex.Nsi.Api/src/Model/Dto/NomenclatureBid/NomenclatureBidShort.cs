using Sytadex.Nsi.Api.Model.Dto.Nomenclature;

namespace Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;

/// <summary>
/// Строка журнала заявок на внесение позиций номенклатуры.
/// </summary>
public class NomenclatureBidShort
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Заявка
    /// </summary>
    public Bid.Bid Bid { get; set; } = null!;

    /// <summary>
    /// Позиция номенклатуры
    /// </summary>
    public NomenclatureShort? Nomenclature { get; set; }
}
