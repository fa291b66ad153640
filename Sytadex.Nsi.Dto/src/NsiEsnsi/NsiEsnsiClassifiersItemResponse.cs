namespace Sytadex.Nsi.Dto.NsiEsnsi;

/// <summary>
/// Классификатор ЕСНСИ
/// </summary>
public class NsiEsnsiClassifiersItemResponse
{
    /// <summary>
    /// Возвращает или задает идентификатор классификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает наименование классификатора
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает признак загруженного справочника
    /// </summary>
    public bool IsLoaded { get; set; }
}
