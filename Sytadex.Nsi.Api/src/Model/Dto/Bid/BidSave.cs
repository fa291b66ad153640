namespace Sytadex.Nsi.Api.Model.Dto.Bid;

/// <summary>
/// Модель сохранения заявки; дату создания задает сервис.
/// </summary>
public class BidSave
{
    /// <summary>
    /// Идентификатор автора заявки
    /// </summary>
    public Guid AuthorId { get; set; }

    /// <summary>
    /// ФИО автора заявки
    /// </summary>
    public string? AuthorFullName { get; set; }

    /// <summary>
    /// Наименование организации автора
    /// </summary>
    public string? AuthorOrganizationName { get; set; }

    /// <summary>
    /// ОГРН организации автора
    /// </summary>
    public string? AuthorOrganizationOgrn { get; set; }

    /// <summary>
    /// Идентификатор состояния заявки
    /// </summary>
    public int BidStateId { get; set; }

    /// <summary>
    /// Код региона
    /// </summary>
    public string? RegionCode { get; set; }
}
