#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Item carrying an integer id, a GUID, a code and a name. All four are required, so input
    /// lacking any of them fails deserialization, and default values are still written out.
    /// </summary>
    [DataContract(Name = "BaseGuidNameCode")]
    public class BaseGuidNameCode : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Code and name are not checked for length or uniqueness, so validation always
            // succeeds.
            yield break;
        }
    }
}
