namespace Sytadex.Nsi.Dto.NsiSyreRex;

/// <summary>
/// Ответ со страницей справочников SyreRex
/// </summary>
public class NsiSyreRexDictionaryResponse : PageList<NsiSyreRexDictionaryItemResponse>
{
}
