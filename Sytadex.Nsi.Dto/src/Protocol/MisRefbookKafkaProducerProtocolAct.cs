namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - публикация справочника МИС в Kafka
/// </summary>
public class MisRefbookKafkaProducerProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Возвращает или задает код справочника МИС
    /// </summary>
    public string MisRefbookCode { get; set; }
}
