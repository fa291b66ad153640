namespace Sytadex.Nsi.Dto.NsiRosstat;

/// <summary>
/// Запрос списка справочников Росстата
/// </summary>
public class NsiRosstatRefbookRequest
{
}
