namespace Sytadex.Nsi.Dto.SyreRex;

/// <summary>
/// Запрос на загрузку версии справочников.
/// </summary>
public class SyreRexVersionDownloadRequest
{
}
