namespace Sytadex.Nsi.Dto.Esklp;

/// <summary>
/// Запрос на загрузку версии справочников ЕСКЛП
/// </summary>
public class EsklpRefbookVersionDownloadRequest
{
    /// <summary>
    /// Возвращет или задает идентификатор версии документа
    /// </summary>
    public string Version { get; set; }
    /// <summary>
    /// Возвращает идентификатор файла в бинарном хранилище
    /// </summary>
    public string FileId { get; set; }
}
