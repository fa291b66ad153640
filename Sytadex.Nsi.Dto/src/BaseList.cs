using System.Collections.Generic;

namespace Sytadex.Nsi.Dto;

/// <summary>
/// Список записей без постраничного разбиения
/// </summary>
/// <typeparam name="T">Тип записи</typeparam>
public class BaseList<T>
{
    /// <summary>
    /// Возвращает или задает записи
    /// </summary>
    public IEnumerable<T> Items { get; set; }
}
