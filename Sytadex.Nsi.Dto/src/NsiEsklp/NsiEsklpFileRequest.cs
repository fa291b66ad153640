namespace Sytadex.Nsi.Dto.NsiEsklp;

/// <summary>
/// Запрос списка файлов ЕСКЛП
/// </summary>
public class NsiEsklpFileRequest
{
    /// <summary>
    /// Возвращает или задает номер страницы
    /// </summary>
    public int? Page { get; set; }

    /// <summary>
    /// Возвращает или задает количество файлов на странице
    /// </summary>
    public int? PerPage { get; set; }
}
