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
    /// Значение перечисляемого типа.
    /// </summary>
    [DataContract(Name = "DataEnumValue")]
    public class DataEnumValue : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataEnumValue" /> class.
        /// </summary>
        /// <param name="dataEnumValueId">Уникальный идентификатор значения перечисляемого типа (generated id) (required).</param>
        /// <param name="dataEnumId">Уникальный идентификатор перечисляемого типа (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="valueGuid">Идентификатор записи в подсистеме НСИ (любое значение перечисления). (required).</param>
        /// <param name="code">Код значения перечисляемого типа. Service ERN. (required).</param>
        /// <param name="name">Наименование значения перечисляемого типа. (required).</param>

        [JsonConstructor]
        protected DataEnumValue() { }
        /// <summary>
        /// dataEnumId ties the value to a DataEnum by id only. valueGuid is a Guid struct, so it
        /// can never be null, and Guid.Empty is accepted like any other value.
        /// </summary>
        public DataEnumValue(int dataEnumValueId, int dataEnumId, DateOnly dtBeg, DateOnly dtEnd, Guid valueGuid, string code, string name)
        {
            DataEnumValueId = dataEnumValueId;
            DataEnumId = dataEnumId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            // ValueGuid is marked IsRequired with EmitDefaultValue = true, so even Guid.Empty is
            // written out rather than omitted.
            ValueGuid = valueGuid;
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Уникальный идентификатор значения перечисляемого типа (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор значения перечисляемого типа (generated id)</value>
        [DataMember(Name = "dataEnumValueId", IsRequired = true, EmitDefaultValue = true)]
        public int DataEnumValueId { get; set; }

        /// <summary>
        /// Уникальный идентификатор перечисляемого типа (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор перечисляемого типа (generated id)</value>
        [DataMember(Name = "dataEnumId", IsRequired = true, EmitDefaultValue = true)]
        public int DataEnumId { get; set; }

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
        /// Идентификатор записи в подсистеме НСИ (любое значение перечисления).
        /// </summary>
        /// <value>Идентификатор записи в подсистеме НСИ (любое значение перечисления).</value>
        [DataMember(Name = "valueGuid", IsRequired = true, EmitDefaultValue = true)]
        public Guid ValueGuid { get; set; }

        /// <summary>
        /// Код значения перечисляемого типа. Service ERN.
        /// </summary>
        /// <value>Код значения перечисляемого типа. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование значения перечисляемого типа.
        /// </summary>
        /// <value>Наименование значения перечисляемого типа.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so duplicate codes within one enumeration, an empty valueGuid or a
            // period outside the parent enumeration's period are not reported.
            yield break;
        }
    }
}
