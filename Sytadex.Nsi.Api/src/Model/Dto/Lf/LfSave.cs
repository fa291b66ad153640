namespace Sytadex.Nsi.Api.Model.Dto.Lf;

/// <summary>
/// Модель сохранения записи справочника лекарственных форм; код генерируется при добавлении.
/// </summary>
public class LfSave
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
    /// Полное наименование
    /// </summary>
    public string? FullName { get; set; }

    /// <summary>
    /// Латинское наименование
    /// </summary>
    public string? LatinName { get; set; }
}
