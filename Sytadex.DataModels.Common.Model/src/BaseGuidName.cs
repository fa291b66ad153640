#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Item identified by both an integer id and a GUID, plus a name. All three members are
    /// required on input, and default values are still written out.
    /// </summary>
    [DataContract(Name = "BaseGuidName")]
    public class BaseGuidName : IValidatableObject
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
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rule links id to guid or limits name, so validation always succeeds.
            yield break;
        }
    }
}
