namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Ответ со страницей внутренних справочников
/// </summary>
public class NsiSytadexDictionaryResponse : PageList<NsiSytadexDictionaryItemResponse>
{
}
