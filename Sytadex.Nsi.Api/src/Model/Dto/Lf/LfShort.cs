namespace Sytadex.Nsi.Api.Model.Dto.Lf;

/// <summary>
/// Краткая модель записи справочника лекарственных форм.
/// </summary>
public class LfShort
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
