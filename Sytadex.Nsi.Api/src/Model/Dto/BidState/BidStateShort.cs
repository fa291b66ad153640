namespace Sytadex.Nsi.Api.Model.Dto.BidState;

/// <summary>
/// Состояние заявки.
/// </summary>
public class BidStateShort
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }
}
