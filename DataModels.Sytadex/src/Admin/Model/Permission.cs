using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace DataModels.Sytadex.Admin.Model
{
    /// <summary>
    /// Represents PermissionShort
    /// </summary>
    [DataContract(Name = "Permission")]
    public class Permission : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Permission" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name.</param>
        /// <param name="domain">domain (required).</param>
        /// <param name="group">group.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected Permission() { }
        /// <summary>
        /// A bare call gives Id 0 and a null Code and Domain, all three required. Nothing in this
        /// type rejects those values.
        /// </summary>
        public Permission(int id = default(int), string code = default(string), string name = default(string), PermissionDomain domain = default(PermissionDomain), PermissionGroup group = default(PermissionGroup))
        {
            Id = id;
            Code = code;
            // Domain is required and is written even when null.
            Domain = domain;
            // Name and Group are optional and are left out of the output when null.
            Name = name;
            Group = group;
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
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Domain
        /// </summary>
        [DataMember(Name = "domain", IsRequired = true, EmitDefaultValue = true)]
        public PermissionDomain Domain { get; set; }

        /// <summary>
        /// Gets or Sets Group
        /// </summary>
        [DataMember(Name = "group", EmitDefaultValue = false)]
        public PermissionGroup Group { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so Code is not checked for emptiness or format.
            yield break;
        }
    }
}
