using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.MetadataStorage.Model
{
    /// <summary>
    /// Таблица данных.
    /// </summary>
    [DataContract(Name = "DataTable")]
    public class DataTable : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataTable" /> class.
        /// </summary>
        /// <param name="dataTableId">Уникальный идентификатор таблицы данных (generated id) (required).</param>
        /// <param name="dataSchemaId">Уникальный идентификатор схемы данных (generated id) (required).</param>
        /// <param name="appSourceId">Уникальный идентификатор приложения источника (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код таблицы данных. Service ERN. (required).</param>
        /// <param name="alias">Псевдоним. (required).</param>
        /// <param name="name">Наименование таблицы данных. (required).</param>
        /// <param name="isSequence">Признак последовательности к таблице. (required).</param>
        /// <param name="isInitFile">Является файлом инициализации. (required).</param>
        /// <param name="isExtraAttr">Является таблицей дополнительных атрибутов. (required).</param>
        /// <param name="isReferenceMap">Основная таблица справочника. (required).</param>
        /// <param name="isAudit">Наличие статистики по таблице. (required).</param>
        /// <param name="isPartition">Признак разбиения по партициям. (required).</param>
        /// <param name="partitionKey">Ключ разбиения.</param>
        /// <param name="description">Описание таблицы данных.</param>

        [JsonConstructor]
        protected DataTable() { }
        /// <summary>
        /// Takes sixteen positional arguments, including six bools in a row and several adjacent
        /// strings, so swapping two of them still compiles. Named arguments at call sites keep such
        /// mistakes visible. Every value is stored without checks.
        /// </summary>
        public DataTable(int dataTableId, int dataSchemaId, int appSourceId, DateOnly dtBeg, DateOnly dtEnd, string code, string alias, string name, bool isSequence, bool isInitFile, bool isExtraAttr, bool isReferenceMap, bool isAudit, bool isPartition, string partitionKey, string description)
        {
            DataTableId = dataTableId;
            DataSchemaId = dataSchemaId;
            AppSourceId = appSourceId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            // Alias, Code and Name are separate strings with no rule tying one to another; each
            // may be null or empty.
            Alias = alias;
            Name = name;
            // The six flags are independent: nothing here forbids any combination, for example
            // isInitFile and isExtraAttr both true.
            IsSequence = isSequence;
            IsInitFile = isInitFile;
            IsExtraAttr = isExtraAttr;
            IsReferenceMap = isReferenceMap;
            IsAudit = isAudit;
            // isPartition and partitionKey are stored independently, so a table can be marked
            // partitioned with a null key, or carry a key while isPartition is false.
            IsPartition = isPartition;
            // PartitionKey and Description have EmitDefaultValue = false, so a null value is
            // omitted from output. Every other member is written even at its default, so an unset
            // flag appears as false.
            PartitionKey = partitionKey;
            Description = description;
        }

        /// <summary>
        /// Уникальный идентификатор таблицы данных (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор таблицы данных (generated id)</value>
        [DataMember(Name = "dataTableId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableId { get; set; }

        /// <summary>
        /// Уникальный идентификатор схемы данных (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор схемы данных (generated id)</value>
        [DataMember(Name = "dataSchemaId", IsRequired = true, EmitDefaultValue = true)]
        public int DataSchemaId { get; set; }

        /// <summary>
        /// Уникальный идентификатор приложения источника (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор приложения источника (generated id)</value>
        [DataMember(Name = "appSourceId", IsRequired = true, EmitDefaultValue = true)]
        public int AppSourceId { get; set; }

        /// <summary>
        /// Дата начала актуальности записи
        /// </summary>
        /// <value>Дата начала актуальности записи</value>
        [DataMember(Name = "dtBeg", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtBeg { get; set; }

        /// <summary>
        /// Дата окончания актуальности записи
        /// </summary>
        /// <value>Дата окончания актуальности записи</value>
        [DataMember(Name = "dtEnd", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtEnd { get; set; }

        /// <summary>
        /// Код таблицы данных. Service ERN.
        /// </summary>
        /// <value>Код таблицы данных. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Псевдоним.
        /// </summary>
        /// <value>Псевдоним.</value>
        [DataMember(Name = "alias", IsRequired = true, EmitDefaultValue = true)]
        public string Alias { get; set; }

        /// <summary>
        /// Наименование таблицы данных.
        /// </summary>
        /// <value>Наименование таблицы данных.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Признак последовательности к таблице.
        /// </summary>
        /// <value>Признак последовательности к таблице.</value>
        [DataMember(Name = "isSequence", IsRequired = true, EmitDefaultValue = true)]
        public bool IsSequence { get; set; }

        /// <summary>
        /// Является файлом инициализации.
        /// </summary>
        /// <value>Является файлом инициализации.</value>
        [DataMember(Name = "isInitFile", IsRequired = true, EmitDefaultValue = true)]
        public bool IsInitFile { get; set; }

        /// <summary>
        /// Является таблицей дополнительных атрибутов.
        /// </summary>
        /// <value>Является таблицей дополнительных атрибутов.</value>
        [DataMember(Name = "isExtraAttr", IsRequired = true, EmitDefaultValue = true)]
        public bool IsExtraAttr { get; set; }

        /// <summary>
        /// Основная таблица справочника.
        /// </summary>
        /// <value>Основная таблица справочника.</value>
        [DataMember(Name = "isReferenceMap", IsRequired = true, EmitDefaultValue = true)]
        public bool IsReferenceMap { get; set; }

        /// <summary>
        /// Наличие статистики по таблице.
        /// </summary>
        /// <value>Наличие статистики по таблице.</value>
        [DataMember(Name = "isAudit", IsRequired = true, EmitDefaultValue = true)]
        public bool IsAudit { get; set; }

        /// <summary>
        /// Признак разбиения по партициям.
        /// </summary>
        /// <value>Признак разбиения по партициям.</value>
        [DataMember(Name = "isPartition", IsRequired = true, EmitDefaultValue = true)]
        public bool IsPartition { get; set; }

        /// <summary>
        /// Ключ разбиения
        /// </summary>
        /// <value>Ключ разбиения</value>
        [DataMember(Name = "partitionKey", EmitDefaultValue = false)]
        public string PartitionKey { get; set; }

        /// <summary>
        /// Описание таблицы данных
        /// </summary>
        /// <value>Описание таблицы данных</value>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so none of the flag and key combinations, nor an inverted period, is
            // ever reported.
            yield break;
        }
    }
}
