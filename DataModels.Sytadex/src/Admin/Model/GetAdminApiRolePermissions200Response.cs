using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace DataModels.Sytadex.Admin.Model
{
    /// <summary>
    /// Result of getting admin API role permissions
    /// </summary>
    [DataContract(Name = "get_admin_api_role_permissions_200_response")]
    public class GetAdminApiRolePermissions200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAdminApiRolePermissions200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetAdminApiRolePermissions200Response() { }
        /// <summary>
        /// The parameter is optional, so Content may be null despite IsRequired. With
        /// EmitDefaultValue true, a null Content is written as null.
        /// </summary>
        public GetAdminApiRolePermissions200Response(List<Permission> content = default(List<Permission>))
        {
            // Keeps the caller's list itself, not a copy.
            Content = content;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<Permission> Content { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so validation accepts every instance.
            yield break;
        }
    }
}
