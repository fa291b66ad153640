using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Organizations.Common.Model
{
    /// <summary>
    /// Root of Organization structure model.  Short variant.
    /// </summary>
    [DataContract(Name = "OrganizationUnitShort")]
    public class OrganizationUnitShort : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationUnitShort" /> class.
        /// </summary>
        /// <param name="id">ИД записи об организации (required).</param>
        /// <param name="guid">Глобальный уникальный идентификатор записи об организации (required).</param>
        /// <param name="name">Краткое наименование организации (required).</param>
        /// <param name="code">Код организации (BIC) (required).</param>
        /// <param name="oid">Идентификатор организации в федеративном реестре (required).</param>

        [JsonConstructor]
        protected OrganizationUnitShort() { }
        /// <summary>
        /// Arguments are stored as given with no checks. Unlike id, guid and name, the code and oid
        /// members are not marked IsRequired, so null is accepted for them.
        /// </summary>
        public OrganizationUnitShort(int id, Guid guid, string name, string code, string oid)
        {
            Id = id;
            Guid = guid;
            Name = name;
            // Code and Oid have EmitDefaultValue = false, so a serializer that honors [DataMember]
            // leaves a null value out of its output instead of writing null.
            Code = code;
            Oid = oid;
        }

        /// <summary>
        /// ИД записи об организации
        /// </summary>
        /// <value>ИД записи об организации</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Глобальный уникальный идентификатор записи об организации
        /// </summary>
        /// <value>Глобальный уникальный идентификатор записи об организации</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Краткое наименование организации
        /// </summary>
        /// <value>Краткое наименование организации</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Код организации (BIC)
        /// </summary>
        /// <value>Код организации (BIC)</value>
        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        /// <summary>
        /// Идентификатор организации в федеративном реестре
        /// </summary>
        /// <value>Идентификатор организации в федеративном реестре</value>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string Oid { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation never fails for this object, whichever fields are null
            // or empty.
            yield break;
        }
    }
}
