#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Filter for a paged view with page size, page number starting at 1 and sort keys, all
    /// required on input. Sort strings pass through unchecked, and an empty list is accepted.
    /// </summary>
    [DataContract(Name = "BaseViewFilter")]
    public class BaseViewFilter : IValidatableObject
    {
        /// <summary>
        /// Количество элементов, которые вернутся после запроса
        /// </summary>
        /// <value>Количество элементов, которые вернутся после запроса</value>
        [DataMember(Name = "pageSize", IsRequired = true, EmitDefaultValue = true)]
        public int PageSize { get; set; }

        /// <summary>
        /// Номер страницы, которую необходимо вернуть, минимальное значение &#x3D; 1.
        /// </summary>
        /// <value>Номер страницы, которую необходимо вернуть, минимальное значение &#x3D; 1.</value>
        [DataMember(Name = "pageNumber", IsRequired = true, EmitDefaultValue = true)]
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or Sets Sort
        /// </summary>
        [DataMember(Name = "sort", IsRequired = true, EmitDefaultValue = true)]
        public ICollection<string> Sort { get; set; } = new List<string>();

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // PageSize (int) minimum
            if (this.PageSize < (int)1)
            {
                // The two checks are independent, so PageSize 0 with PageNumber 0 yields two
                // results, one per member name.
                yield return new ValidationResult("Invalid value for PageSize, must be a value greater than or equal to 1.", new[] { "PageSize" });
            }

            // PageNumber (int) minimum
            if (this.PageNumber < (int)1)
            {
                // No upper bound exists on either value, so a very large PageSize or PageNumber
                // passes.
                yield return new ValidationResult("Invalid value for PageNumber, must be a value greater than or equal to 1.", new[] { "PageNumber" });
            }

            yield break;
        }
    }
}
