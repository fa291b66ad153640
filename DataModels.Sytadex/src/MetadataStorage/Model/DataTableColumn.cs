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
    /// Колонка таблицы данных.
    /// </summary>
    [DataContract(Name = "DataTableColumn")]
    public class DataTableColumn : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataTableColumn" /> class.
        /// </summary>
        /// <param name="dataTableColumnId">Уникальный идентификатор колонки таблицы данных (generated id) (required).</param>
        /// <param name="dataTableId">Уникальный идентификатор таблицы данных (generated id) (required).</param>
        /// <param name="dataTypeId">Уникальный идентификатор перечисления (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="sortOrder">Порядковый номер колонки. (required).</param>
        /// <param name="code">Код колонки таблицы данных. Service ERN. (required).</param>
        /// <param name="name">Наименование колонки. (required).</param>
        /// <param name="isPrimaryKey">Является ключевым полем. (required).</param>
        /// <param name="description">Описание колонки.</param>

        [JsonConstructor]
        protected DataTableColumn() { }
        /// <summary>
        /// The first three arguments and sortOrder are all ints, so misplacing one of them compiles
        /// silently. Values are stored as given.
        /// </summary>
        public DataTableColumn(int dataTableColumnId, int dataTableId, int dataTypeId, DateOnly dtBeg, DateOnly dtEnd, int sortOrder, string code, string name, bool isPrimaryKey, string description)
        {
            DataTableColumnId = dataTableColumnId;
            DataTableId = dataTableId;
            // dataTypeId is only an int here and is never resolved to a DataEnum or any other
            // record by this class.
            DataTypeId = dataTypeId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            // sortOrder is stored as given. Negative values, duplicates and gaps between columns
            // of one table are not detected, so any ordering has to be done by whoever reads the
            // columns.
            SortOrder = sortOrder;
            Code = code;
            Name = name;
            // isPrimaryKey is set per column. Nothing checks how many columns of a table carry it,
            // including none.
            IsPrimaryKey = isPrimaryKey;
            Description = description;
        }

        /// <summary>
        /// Уникальный идентификатор колонки таблицы данных (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор колонки таблицы данных (generated id)</value>
        [DataMember(Name = "dataTableColumnId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableColumnId { get; set; }

        /// <summary>
        /// Уникальный идентификатор таблицы данных (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор таблицы данных (generated id)</value>
        [DataMember(Name = "dataTableId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableId { get; set; }

        /// <summary>
        /// Уникальный идентификатор перечисления (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор перечисления (generated id)</value>
        [DataMember(Name = "dataTypeId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTypeId { get; set; }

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
        /// Порядковый номер колонки.
        /// </summary>
        /// <value>Порядковый номер колонки.</value>
        [DataMember(Name = "sortOrder", IsRequired = true, EmitDefaultValue = true)]
        public int SortOrder { get; set; }

        /// <summary>
        /// Код колонки таблицы данных. Service ERN.
        /// </summary>
        /// <value>Код колонки таблицы данных. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование колонки.
        /// </summary>
        /// <value>Наименование колонки.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Является ключевым полем.
        /// </summary>
        /// <value>Является ключевым полем.</value>
        [DataMember(Name = "isPrimaryKey", IsRequired = true, EmitDefaultValue = true)]
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Описание колонки
        /// </summary>
        /// <value>Описание колонки</value>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation accepts any column, including a null code or a
            // sortOrder of 0.
            yield break;
        }
    }
}
