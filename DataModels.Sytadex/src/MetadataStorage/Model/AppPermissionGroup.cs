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
    /// Группа прав предметной области.
    /// </summary>
    [DataContract(Name = "AppPermissionGroup")]
    public class AppPermissionGroup : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppPermissionGroup" /> class.
        /// </summary>
        /// <param name="appPermissionGroupId">Уникальный идентификатор группы прав приложения (generated id) (required).</param>
        /// <param name="appDomainId">Уникальный идентификатор предметной области (generated id) (required).</param>
        /// <param name="code">Код группы прав приложения. Service ERN. (required).</param>
        /// <param name="name">Наименование группы прав приложения. (required).</param>

        [JsonConstructor]
        protected AppPermissionGroup() { }
        /// <summary>
        /// Unlike AppDomain and AppPermission, a group has no dtBeg/dtEnd pair, so it carries no
        /// validity period of its own. Arguments are stored unchecked.
        /// </summary>
        public AppPermissionGroup(int appPermissionGroupId, int appDomainId, string code, string name)
        {
            AppPermissionGroupId = appPermissionGroupId;
            // appDomainId is a plain int, so a group always serializes a domain id, which is 0
            // when none was supplied.
            AppDomainId = appDomainId;
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Уникальный идентификатор группы прав приложения (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор группы прав приложения (generated id)</value>
        [DataMember(Name = "appPermissionGroupId", IsRequired = true, EmitDefaultValue = true)]
        public int AppPermissionGroupId { get; set; }

        /// <summary>
        /// Уникальный идентификатор предметной области (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор предметной области (generated id)</value>
        [DataMember(Name = "appDomainId", IsRequired = true, EmitDefaultValue = true)]
        public int AppDomainId { get; set; }

        /// <summary>
        /// Код группы прав приложения. Service ERN.
        /// </summary>
        /// <value>Код группы прав приложения. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование группы прав приложения.
        /// </summary>
        /// <value>Наименование группы прав приложения.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so duplicate codes, a zero id or an empty name are not detected
            // here.
            yield break;
        }
    }
}
