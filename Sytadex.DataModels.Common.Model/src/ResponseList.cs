/*
 * Generic paged response pairing a required Page with a Content collection of any item type.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Content has EmitDefaultValue false, so it is left out only when null; the initializer
    /// supplies an empty list, so a new instance still writes an empty content array.
    /// </summary>
    [DataContract(Name = "ResponseList")]
    public class ResponseList<TContent> : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
        public Page Page { get; set; } = new Page();

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public ICollection<TContent> Content { get; set; } = new List<TContent>();

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
