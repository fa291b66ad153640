namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - псевдоним таблицы версии справочника
/// </summary>
public class RefbookAliasProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Возвращает или задает псевдоним
    /// </summary>
    public string Alias { get; set; }

    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string RefbookCode { get; set; }

    /// <summary>
    /// Возвращает или задает версию справочника ("Последняя" - последняя версия)
    /// </summary>
    public string RefbookVersion { get; set; }
}
