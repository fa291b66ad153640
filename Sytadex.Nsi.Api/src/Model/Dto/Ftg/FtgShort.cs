namespace Sytadex.Nsi.Api.Model.Dto.Ftg;

/// <summary>
/// Краткая модель записи справочника фармакотерапевтических групп.
/// </summary>
public class FtgShort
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
