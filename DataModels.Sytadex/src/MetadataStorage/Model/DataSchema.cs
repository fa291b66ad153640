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
    /// Схема данных.
    /// </summary>
    [DataContract(Name = "DataSchema")]
    public class DataSchema : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSchema" /> class.
        /// </summary>
        /// <param name="dataSchemaId">Уникальный идентификатор схемы данных (generated id) (required).</param>
        /// <param name="appDomainId">Уникальный идентификатор предметной области (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код схемы данных. Service ERN. (required).</param>
        /// <param name="name">Наименование схемы данных. (required).</param>

        [JsonConstructor]
        protected DataSchema() { }
        /// <summary>
        /// appDomainId links the schema to an AppDomain by id, and DataTable in turn points here
        /// through dataSchemaId. Neither link is cross-checked in these models.
        /// </summary>
        public DataSchema(int dataSchemaId, int appDomainId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            DataSchemaId = dataSchemaId;
            AppDomainId = appDomainId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            // All six members are required with EmitDefaultValue = true, so a null code or name is
            // serialized as null rather than dropped.
            Name = name;
        }

        /// <summary>
        /// Уникальный идентификатор схемы данных (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор схемы данных (generated id)</value>
        [DataMember(Name = "dataSchemaId", IsRequired = true, EmitDefaultValue = true)]
        public int DataSchemaId { get; set; }

        /// <summary>
        /// Уникальный идентификатор предметной области (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор предметной области (generated id)</value>
        [DataMember(Name = "appDomainId", IsRequired = true, EmitDefaultValue = true)]
        public int AppDomainId { get; set; }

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
        /// Код схемы данных. Service ERN.
        /// </summary>
        /// <value>Код схемы данных. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование схемы данных.
        /// </summary>
        /// <value>Наименование схемы данных.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation accepts a schema whose period is inverted or whose
            // domain id is 0.
            yield break;
        }
    }
}
