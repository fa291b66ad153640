/*
 * Carries one page of BaseGuidNameCode entries together with the Page metadata that describes it,
 * for DataContract serialization; both members are required and are written even when empty.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    [DataContract(Name = "BaseCodedShortList")]
    public class BaseCodedShortList : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public ICollection<BaseGuidNameCode> Content { get; set; } = new List<BaseGuidNameCode>();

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
            // Yields an empty sequence, so the object always passes; the nested Page limits are
            // not checked from here.
            yield break;
        }
    }
}
