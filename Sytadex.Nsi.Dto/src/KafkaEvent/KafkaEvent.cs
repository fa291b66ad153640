using Sytadex.Nsi.Dto.Refbook;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.KafkaEvent;

/// <summary>
/// Сообщение об изменении справочника в средстве ведения
/// </summary>
[DataContract(Name = "Event")]
public class KafkaEvent : IValidatableObject
{
    /// <summary>
    /// Тип события с записью
    /// </summary>
    [DataMember(Name = "eventType", IsRequired = true, EmitDefaultValue = true)]
    public EventTypeEnum EventType { get; set; }

    /// <summary>
    /// Конструктор без параметров
    /// </summary>
    [JsonConstructor]
    protected KafkaEvent() { }

    /// <summary>
    /// Конструктор с параметрами
    /// </summary>
    /// <param name="applicationId">Код сервиса</param>
    /// <param name="eventName">Код справочника</param>
    /// <param name="eventType">Тип события с записью</param>
    /// <param name="eventDateTime">Дата и время события</param>
    /// <param name="modelVersion">Системная версия сообщения</param>
    /// <param name="refbookVersionMetas">Допустимые версии АПО для справочника</param>
    /// <param name="b3">Информация о трассировке сообщений между сервисами</param>
    /// <param name="eventData">Данные справочника - полная запись данного справочника с признаками и версией</param>
    public KafkaEvent(string applicationId,
                      string eventName,
                      EventTypeEnum eventType,
                      DateTime? eventDateTime,
                      string modelVersion,
                      IEnumerable<RefbookVersionMeta> refbookVersionMetas,
                      string b3,
                      object eventData = null)
    {
        // RequestGuid is not set here and stays null. With EmitDefaultValue = false, a
        // DataContract serializer then leaves it out.
        ApplicationId = applicationId;
        EventName = eventName;
        EventType = eventType;
        // EventData is typed object, so System.Text.Json writes it by its runtime type.
        EventData = eventData;
        EventDateTime = eventDateTime;
        ModelVersion = modelVersion;
        // The sequence is stored as passed, so a lazy query runs only when the event is
        // serialized.
        RefbookVersionMetas = refbookVersionMetas;
        B3 = b3;
    }

    /// <summary>
    /// Код сервиса
    /// </summary>
    [DataMember(Name = "applicationId", IsRequired = true, EmitDefaultValue = true)]
    public string ApplicationId { get; set; }

    /// <summary>
    /// Уникальный глобальный идентификатор события (UUID)
    /// </summary>
    [JsonPropertyName("requestGuid")]
    [DataMember(Name = "requestGuid", EmitDefaultValue = false)]
    public Guid? RequestGuid { get; set; }

    /// <summary>
    /// Код справочника
    /// </summary>
    [DataMember(Name = "eventName", IsRequired = true, EmitDefaultValue = true)]
    public string EventName { get; set; }

    /// <summary>
    /// Дата и время события
    /// </summary>
    [DataMember(Name = "eventDateTime", EmitDefaultValue = false)]
    public DateTime? EventDateTime { get; set; }

    /// <summary>
    /// Системная версия сообщения
    /// </summary>
    [DataMember(Name = "modelVersion", EmitDefaultValue = false)]
    public string ModelVersion { get; set; }

    /// <summary>
    /// Допустимые версии АПО для справочника
    /// </summary>
    [DataMember(Name = "refbookVersionMetas", EmitDefaultValue = false)]
    public IEnumerable<RefbookVersionMeta> RefbookVersionMetas { get; set; }

    /// <summary>
    /// Информация о трассировке сообщений между сервисами
    /// </summary>
    [DataMember(Name = "b3", EmitDefaultValue = false)]
    public string B3 { get; set; }

    /// <summary>
    /// Данные справочника - полная запись данного справочника с признаками и версией
    /// </summary>
    [DataMember(Name = "eventData", IsRequired = true, EmitDefaultValue = true)]
    public object EventData { get; set; }

    /// <summary>
    /// Метод проверки соотвествия модели запроса
    /// </summary>
    /// <param name="validationContext">Контекст выполнения</param>
    /// <returns>Набор ошибок</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Yields no results, so this model never adds validation errors of its own.
        yield break;
    }

    /// <summary>
    /// Допустимые версии АПО для справочника
    /// </summary>
    public class RefbookVersionMeta
    {
        /// <summary>
        /// Тип допустимых версий АПО для справочника
        /// </summary>
        /// <remarks>
        ///  Возможные значения Options,EXPORT_FILE_VERSIONS
        /// </remarks>
        public string Type { get; set; }
        /// <summary>
        /// Значение допустимые версии АПО для справочника в строковом формате
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Тип события с записью
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum EventTypeEnum
    {
        /// <summary>
        /// Values start at 1, so default(EventTypeEnum) is 0, which is no member. EventType emits
        /// defaults, and JsonStringEnumConverter writes an undefined value as the number 0. The
        /// EnumMember strings match the member names, so DataContract and JSON output agree.
        /// </summary>
        [EnumMember(Value = "Insert")]
        Insert = 1,
        [EnumMember(Value = "Update")]
        Update = 2,
        [EnumMember(Value = "Delete")]
        Delete = 3,
        [EnumMember(Value = "Publish")]
        Publish = 4
    }
}
