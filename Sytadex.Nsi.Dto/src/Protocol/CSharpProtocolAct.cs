namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - код C#
/// </summary>
public class CSharpProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Возвращает или задает исходный код
    /// </summary>
    public string Code { get; set; }
}
