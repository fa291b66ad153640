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
    /// PostApplicationProfileRolePermissionAssigned200Response
    /// </summary>
    [DataContract(Name = "post_application_profile_role_permission_assigned_200_response")]
    public class PostApplicationProfileRolePermissionAssigned200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PostApplicationProfileRolePermissionAssigned200Response" /> class.
        /// </summary>
        public PostApplicationProfileRolePermissionAssigned200Response(List<string> content = default(List<string>))
        {
            // This is the only constructor. Content is stored by reference, is omitted from the
            // output when null, and is written as [] when empty.
            Content = content;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public List<string> Content { get; set; }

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
