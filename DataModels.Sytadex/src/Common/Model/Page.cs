using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// Page
/// </summary>
[DataContract(Name = "Page")]
public class Page : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Page" /> class.
    /// </summary>
    /// <param name="pageSize">pageSize.</param>
    /// <param name="pageNumber">pageNumber.</param>
    /// <param name="totalElements">totalElements.</param>
    /// <param name="nextPage">Next page (if more data present).</param>
    public Page(int? pageSize, int? pageNumber, int? totalElements, int? nextPage)
    {
        // All four members are optional. With EmitDefaultValue false, a null value is left out of
        // the output. A 0 is still written, because only null is the default of int?.
        PageSize = pageSize;
        PageNumber = pageNumber;
        TotalElements = totalElements;
        NextPage = nextPage;
    }

    /// <summary>
    /// Gets or Sets PageSize
    /// </summary>
    [DataMember(Name = "pageSize", EmitDefaultValue = false)]
    public int? PageSize { get; set; }

    /// <summary>
    /// Gets or Sets PageNumber
    /// </summary>
    [DataMember(Name = "pageNumber", EmitDefaultValue = false)]
    public int? PageNumber { get; set; }

    /// <summary>
    /// Gets or Sets TotalElements
    /// </summary>
    [DataMember(Name = "totalElements", EmitDefaultValue = false)]
    public int? TotalElements { get; set; }

    /// <summary>
    /// Next page (if more data present)
    /// </summary>
    /// <value>Next page (if more data present)</value>
    [DataMember(Name = "nextPage", EmitDefaultValue = false)]
    public int? NextPage { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // PageSize (int?) minimum
        if (PageSize < (int?)1)
        {
            // This is a lifted comparison. A null PageSize compares false and passes, so only set
            // values are checked. A value of 0 or -5 fails; 1 passes.
            yield return new ValidationResult("Invalid value for PageSize, must be a value greater than or equal to 1.", new [] { "PageSize" });
        }

        // PageNumber (int?) minimum
        if (PageNumber < (int?)1)
        {
            // This check runs independently of PageSize, so one call can return both errors.
            // TotalElements and NextPage have no bounds.
            yield return new ValidationResult("Invalid value for PageNumber, must be a value greater than or equal to 1.", new [] { "PageNumber" });
        }

        yield break;
    }
}
