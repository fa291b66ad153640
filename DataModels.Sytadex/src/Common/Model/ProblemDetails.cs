using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// ProblemDetails
/// </summary>
[DataContract(Name = "ProblemDetails")]
public class ProblemDetails : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProblemDetails" /> class.
    /// </summary>
    /// <param name="detail">A human readable explanation specific to this occurrence of the problem.</param>
    /// <param name="errors">Additional error details.</param>
    public ProblemDetails(string detail, List<string> errors)
    {
        // Both members are optional, and either one is left out of the output when null.
        Detail = detail;
        Errors = errors;
    }

    /// <summary>
    /// A human readable explanation specific to this occurrence of the problem.
    /// </summary>
    /// <value>A human readable explanation specific to this occurrence of the problem.</value>
    [DataMember(Name = "detail", EmitDefaultValue = false)]
    public string Detail { get; set; }

    /// <summary>
    /// Additional error details
    /// </summary>
    /// <value>Additional error details</value>
    [DataMember(Name = "errors", EmitDefaultValue = false)]
    public List<string> Errors { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No rules are checked, so an empty or null Errors list passes.
        yield break;
    }
}
