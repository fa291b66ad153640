using System;
using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Протокол: параметры, шаги и события запуска
/// </summary>
public class Protocol
{
    /// <summary>
    /// Возвращает или задает наименование протокола
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает глобальный идентификатор протокола
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает дату последнего изменения
    /// </summary>
    public DateTimeOffset LastChangeDate { get; set; }

    /// <summary>
    /// Возвращает или задает параметры протокола
    /// </summary>
    public List<ProtocolParameterBase> Parameters { get; set; } = new List<ProtocolParameterBase>();

    /// <summary>
    /// Возвращает или задает шаги протокола
    /// </summary>
    public List<ProtocolActBase> Acts { get; set; } = new List<ProtocolActBase>();

    /// <summary>
    /// Возвращает или задает события запуска протокола
    /// </summary>
    public List<ProtocolRunEventBase> RunEvents { get; set; } = new List<ProtocolRunEventBase>();
}
