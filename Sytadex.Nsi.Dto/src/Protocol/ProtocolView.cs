using System;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Представление протокола в списке
/// </summary>
public class ProtocolView
{
    /// <summary>
    /// Возвращает или задает идентификатор протокола
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает глобальный идентификатор протокола
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает наименование протокола
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает дату последнего изменения
    /// </summary>
    public DateTimeOffset LastChangeDate { get; set; }
}
