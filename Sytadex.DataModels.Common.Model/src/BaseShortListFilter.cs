/*
 * Request filter for short lists: an optional Search text, omitted from output when null, and a
 * required PageSize whose only rule is a lower bound checked in Validate.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    [DataContract(Name = "BaseShortListFilter")]
    public class BaseShortListFilter : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Search
        /// </summary>
        [DataMember(Name = "search", EmitDefaultValue = false)]
        public string? Search { get; set; }

        /// <summary>
        /// Размер страницы
        /// </summary>
        /// <value>Размер страницы</value>
        [DataMember(Name = "pageSize", IsRequired = true, EmitDefaultValue = true)]
        public int PageSize { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // PageSize (int) minimum
            if (this.PageSize < (int)1)
            {
                // PageSize below 1 yields one result bound to the PageSize member; an unset int
                // stays 0, so a filter built without PageSize fails here, while 1 passes.
                yield return new ValidationResult("Invalid value for PageSize, must be a value greater than or equal to 1.", new[] { "PageSize" });
            }

            yield break;
        }
    }
}
