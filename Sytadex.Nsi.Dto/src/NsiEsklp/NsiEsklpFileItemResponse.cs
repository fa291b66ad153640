namespace Sytadex.Nsi.Dto.NsiEsklp;

/// <summary>
/// Файл ЕСКЛП
/// </summary>
public class NsiEsklpFileItemResponse
{
    /// <summary>
    /// Возвращает или задает идентификатор файла
    /// </summary>
    public string FileId { get; set; }

    /// <summary>
    /// Возвращает или задает версию в виде "Major.Minor"
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Возвращает или задает признак загруженной версии
    /// </summary>
    public bool IsLoaded { get; set; }
}
