using System.Collections.Generic;

namespace Sytadex.Nsi.Dto;

/// <summary>
/// Страница списка записей
/// </summary>
/// <typeparam name="T">Тип записи</typeparam>
public class PageList<T>
{
    /// <summary>
    /// Возвращает или задает записи страницы
    /// </summary>
    public IEnumerable<T> Items { get; set; }

    /// <summary>
    /// Возвращает или задает сведения о странице
    /// </summary>
    public PageListDetail Page { get; set; }
}
