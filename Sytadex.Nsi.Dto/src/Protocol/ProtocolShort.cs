using System;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Краткое представление протокола
/// </summary>
public class ProtocolShort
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
}
