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
    /// Модель предметной области.
    /// </summary>
    [DataContract(Name = "AppDomain")]
    public class AppDomain : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppDomain" /> class.
        /// </summary>
        /// <param name="appDomainId">Уникальный идентификатор предметной области (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код предметной области. Service ERN. (required).</param>
        /// <param name="name">Наименование предметной области. (required).</param>

        [JsonConstructor]
        protected AppDomain() { }
        /// <summary>
        /// All arguments are stored as given. Nothing checks that dtBeg falls on or before dtEnd,
        /// that the id is positive, or that code and name are non-empty.
        /// </summary>
        public AppDomain(int appDomainId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            AppDomainId = appDomainId;
            // DtBeg and DtEnd are DateOnly structs, so an unset value is DateOnly.MinValue rather
            // than null. With EmitDefaultValue = true that value is still written out.
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
        }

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
        /// Код предметной области. Service ERN.
        /// </summary>
        /// <value>Код предметной области. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование предметной области.
        /// </summary>
        /// <value>Наименование предметной области.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so an inverted date range or a null code passes validation.
            yield break;
        }
    }
}
