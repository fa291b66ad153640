#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Unlike the other list types, both members here are nullable and optional, so either may be
    /// absent on input. Each is left out of the output when null.
    /// </summary>
    [DataContract(Name = "OrganizationUnitShortList")]
    public class OrganizationUnitShortList : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public ICollection<OrganizationUnitShort>? Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", EmitDefaultValue = false)]
        public Page? Page { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing and does not validate Page or the nested units.
            yield break;
        }
    }
}
