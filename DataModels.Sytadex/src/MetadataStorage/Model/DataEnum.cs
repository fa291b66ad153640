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
    /// Перечисляемый тип.
    /// </summary>
    [DataContract(Name = "DataEnum")]
    public class DataEnum : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataEnum" /> class.
        /// </summary>
        /// <param name="dataEnumId">Уникальный идентификатор перечисляемого типа (generated id) (required).</param>
        /// <param name="dataTableId">Уникальный идентификатор справочника (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код перечисляемого типа. Service ERN. (required).</param>
        /// <param name="name">Наименование перечисляемого типа. (required).</param>

        [JsonConstructor]
        protected DataEnum() { }
        /// <summary>
        /// dataTableId links the enumeration to a DataTable by id only. Nothing here checks that
        /// such a table exists or that its period covers this one.
        /// </summary>
        public DataEnum(int dataEnumId, int dataTableId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            DataEnumId = dataEnumId;
            // Being an int, dataTableId cannot be absent: a missing value becomes 0 and is still
            // serialized, because EmitDefaultValue is true.
            DataTableId = dataTableId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Уникальный идентификатор перечисляемого типа (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор перечисляемого типа (generated id)</value>
        [DataMember(Name = "dataEnumId", IsRequired = true, EmitDefaultValue = true)]
        public int DataEnumId { get; set; }

        /// <summary>
        /// Уникальный идентификатор справочника (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор справочника (generated id)</value>
        [DataMember(Name = "dataTableId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableId { get; set; }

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
        /// Код перечисляемого типа. Service ERN.
        /// </summary>
        /// <value>Код перечисляемого типа. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование перечисляемого типа.
        /// </summary>
        /// <value>Наименование перечисляемого типа.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so an inverted period, an unknown table id or an empty code all pass
            // validation.
            yield break;
        }
    }
}
