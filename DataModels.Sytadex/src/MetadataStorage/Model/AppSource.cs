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
    /// Источник данных.
    /// </summary>
    [DataContract(Name = "AppSource")]
    public class AppSource : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppSource" /> class.
        /// </summary>
        /// <param name="appSourceId">Уникальный идентификатор источника приложения (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код источника приложения. Service ERN. (required).</param>
        /// <param name="name">Наименование источника приложения. (required).</param>

        [JsonConstructor]
        protected AppSource() { }
        /// <summary>
        /// Arguments are stored unchecked, with the same shape as AppDomain. DataTable refers to a
        /// source only through its appSourceId.
        /// </summary>
        public AppSource(int appSourceId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            AppSourceId = appSourceId;
            // The two period bounds are never compared, so a dtEnd earlier than dtBeg is kept as
            // given.
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Уникальный идентификатор источника приложения (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор источника приложения (generated id)</value>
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
        /// Код источника приложения. Service ERN.
        /// </summary>
        /// <value>Код источника приложения. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование источника приложения.
        /// </summary>
        /// <value>Наименование источника приложения.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation succeeds for any combination of values, including null
            // code and name.
            yield break;
        }
    }
}
