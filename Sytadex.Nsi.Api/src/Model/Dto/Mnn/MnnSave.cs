namespace Sytadex.Nsi.Api.Model.Dto.Mnn;

/// <summary>
/// Модель сохранения записи справочника МНН; код генерируется при добавлении.
/// </summary>
public class MnnSave
{
    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Латинское наименование
    /// </summary>
    public string? LatinName { get; set; }

    /// <summary>
    /// Примечание
    /// </summary>
    public string? Note { get; set; }
}
