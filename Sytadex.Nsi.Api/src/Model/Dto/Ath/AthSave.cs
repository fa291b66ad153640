namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Модель сохранения записи справочника АТХ.
/// </summary>
public class AthSave
{
    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Код АТХ
    /// </summary>
    public string? AthCode { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Английское наименование
    /// </summary>
    public string? EngName { get; set; }

    /// <summary>
    /// Код сортировки
    /// </summary>
    public string? SortCode { get; set; }

    /// <summary>
    /// Идентификатор родительской записи
    /// </summary>
    public int? AthParentId { get; set; }
}
