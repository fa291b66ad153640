#pragma warning disable CS8618
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Paging data returned with a list. Every member is nullable and left out of the output when
    /// null, so a reader must handle any of them being absent.
    /// </summary>
    [DataContract(Name = "Page")]
    public class Page : IValidatableObject
    {
        /// <summary>
        /// Количество элементов, которые вернутся после запроса
        /// </summary>
        /// <value>Количество элементов, которые вернутся после запроса</value>
        [DataMember(Name = "pageSize", EmitDefaultValue = false)]
        public int? PageSize { get; set; }

        /// <summary>
        /// Номер страницы, которую необходимо вернуть, минимальное значение &#x3D; 1.
        /// </summary>
        /// <value>Номер страницы, которую необходимо вернуть, минимальное значение &#x3D; 1.</value>
        [DataMember(Name = "pageNumber", EmitDefaultValue = false)]
        public int? PageNumber { get; set; }

        /// <summary>
        /// Gets or Sets TotalElements
        /// </summary>
        [DataMember(Name = "totalElements", EmitDefaultValue = false)]
        public int? TotalElements { get; set; }

        /// <summary>
        /// Gets or Sets NextPage
        /// </summary>
        [DataMember(Name = "nextPage", EmitDefaultValue = false)]
        public int? NextPage { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // PageSize (int) minimum
            if (this.PageSize.HasValue && this.PageSize.Value < (int)1)
            {
                // Unlike the filters, a null PageSize or PageNumber passes, and only a set value
                // below 1 fails; PageSize 0 fails, while null does not.
                yield return new ValidationResult("Invalid value for PageSize, must be a value greater than or equal to 1.", new[] { "PageSize" });
            }

            // PageNumber (int) minimum
            if (this.PageNumber.HasValue && this.PageNumber.Value < (int)1)
            {
                // TotalElements and NextPage are never checked, so negative values pass.
                yield return new ValidationResult("Invalid value for PageNumber, must be a value greater than or equal to 1.", new[] { "PageNumber" });
            }

            yield break;
        }
    }
}
