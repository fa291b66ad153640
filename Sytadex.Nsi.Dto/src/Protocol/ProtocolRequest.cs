namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Запрос списка протоколов
/// </summary>
public class ProtocolRequest : TermBaseJournalFilter
{
}
