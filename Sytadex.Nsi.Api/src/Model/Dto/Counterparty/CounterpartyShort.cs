namespace Sytadex.Nsi.Api.Model.Dto.Counterparty;

/// <summary>
/// Краткая модель записи справочника контрагентов.
/// </summary>
public class CounterpartyShort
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
