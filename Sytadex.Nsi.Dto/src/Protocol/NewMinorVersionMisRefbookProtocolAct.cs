using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - создание новой минорной версии справочника МИС
/// </summary>
public class NewMinorVersionMisRefbookProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string? MisRefbookCode { get; set; }
    /// <summary>
    /// Сохранять предыдущую версию
    /// </summary>
    public bool IsSavePreviousVersion { get; set; }
    /// <summary>
    /// Способ записи
    /// </summary>
    public UploadToMisRefbookRecordMethodTypeEnum RecordMethodType { get; set; }
    /// <summary>
    /// Дата закрытия для записи
    /// </summary>
    public UploadToMisRefbookRecordCloseDateEnum? RecordCloseDate { get; set; }
    /// <summary>
    /// Произвольная дата закрытия для записи
    /// </summary>
    public DateTime? RecordCloseCustomDate { get; set; }
    /// <summary>
    /// Ключ отображения для привязки учетной записи обмена
    /// </summary>
    public List<string> Keys { get; set; } = new();
    /// <summary>
    /// Скрипт параметров запроса
    /// </summary>
    public string? Script { get; set; }

    /// <summary>
    /// Метод загрузки данных из скрипта
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UploadToMisRefbookRecordMethodTypeEnum
    {
        /// <summary>
        /// Обновляем данные, добавляем новые, закрываем старые
        /// </summary>
        UpdateAddClose
    }

    /// <summary>
    /// Закрытие записи датой
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UploadToMisRefbookRecordCloseDateEnum
    {
        /// <summary>
        /// Выполнения скриптов
        /// </summary>
        Execute,
        /// <summary>
        /// Кастомной
        /// </summary>
        Custom
    }
}
