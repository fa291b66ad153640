namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запрос на выпуск новой версии справочника
/// </summary>
public class RefbookReleaseRequest
{
    /// <summary>
    /// Возвращает или задает признак сохранения предыдущей версии
    /// </summary>
    public bool IsSavePreviousVersion { get; set; }
}
