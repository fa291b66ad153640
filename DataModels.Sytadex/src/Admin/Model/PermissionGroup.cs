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
    /// Represents PermissionGroup
    /// </summary>
    [DataContract(Name = "Permission_group")]
    public class PermissionGroup : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionGroup" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected PermissionGroup () { }
        /// <summary>
        /// Every parameter has a default, so a bare call gives Id 0 with null Code and Name. All
        /// three are required and are written even when left at those defaults.
        /// </summary>
        public PermissionGroup(int id = default(int), string code = default(string), string name = default(string))
        {
            Id = id;
            // Code is stored exactly as given. This type does not check it for emptiness or
            // format.
            Code = code;
            Name = name;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so validation accepts every instance, including one with only
            // defaults.
            yield break;
        }
    }
}
