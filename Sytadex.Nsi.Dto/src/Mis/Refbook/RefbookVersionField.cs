namespace Sytadex.Nsi.Dto.Mis.Refbook;

/// <summary>
/// Поле версии справочника
/// </summary>
public class RefbookVersionField
{
    /// <summary>
    /// Возвращает или задает имя поля для клиента
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает имя колонки в базе данных
    /// </summary>
    public string DataBaseName { get; set; }

    /// <summary>
    /// Возвращает или задает тип данных поля
    /// </summary>
    public string DataType { get; set; }

    /// <summary>
    /// Возвращает или задает описание поля
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Возвращает или задает признак обязательного поля
    /// </summary>
    public bool IsRequired { get; set; }

    /// <summary>
    /// Возвращает или задает код справочника, на который ссылается поле
    /// </summary>
    public string ForeignRefbookName { get; set; }

    /// <summary>
    /// Возвращает или задает примечание
    /// </summary>
    public string Note { get; set; }
}
