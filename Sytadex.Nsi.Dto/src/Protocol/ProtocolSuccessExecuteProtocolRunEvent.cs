using System;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Событие запуска - успешное выполнение другого протокола
/// </summary>
public class ProtocolSuccessExecuteProtocolRunEvent : ProtocolRunEventBase
{
    /// <summary>
    /// Возвращает или задает глобальный идентификатор протокола
    /// </summary>
    public Guid ProtocolGuid { get; set; }
}
