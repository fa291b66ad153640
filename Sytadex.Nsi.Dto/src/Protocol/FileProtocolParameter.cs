namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Параметр протокола - файл
/// </summary>
public class FileProtocolParameter : ProtocolParameterBase
{
}
