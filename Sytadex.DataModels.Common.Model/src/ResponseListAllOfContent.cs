/*
 * Declares a data contract with no members, so it serializes as an empty object and its Validate
 * yields nothing, letting every instance pass.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    [DataContract(Name = "ResponseList_allOf_content")]
    public class ResponseListAllOfContent : IValidatableObject
    {
        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
