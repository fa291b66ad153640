/*
 * Same paged-list shape as the other short lists, but Content holds BaseNameCode entries, which
 * carry Id, Code and Name without a Guid.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Content and Page start as an empty list and a new Page, so a fresh instance serializes as an
    /// empty page rather than nulls.
    /// </summary>
    [DataContract(Name = "BaseNameCodeList")]
    public class BaseNameCodeList : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public ICollection<BaseNameCode> Content { get; set; } = new List<BaseNameCode>();

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
        public Page Page { get; set; } = new Page();

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
