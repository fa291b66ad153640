namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - скрипт SQL
/// </summary>
public class ScriptProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Возвращает или задает текст скрипта
    /// </summary>
    public string Script { get; set; }
}
