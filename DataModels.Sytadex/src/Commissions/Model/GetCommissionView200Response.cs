using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// GetCommissionView200Response
/// </summary>
[DataContract(Name = "get_commission_view_200_response")]
public class GetCommissionView200Response : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="GetCommissionView200Response" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected GetCommissionView200Response() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="GetCommissionView200Response" /> class.
    /// </summary>
    /// <param name="content">content (required).</param>
    /// <param name="page">page (required).</param>
    public GetCommissionView200Response(List<CommissionView> content, DataModels.Sytadex.Common.Model.Page page)
    {
        // Content and Page are both required. An empty list is valid, and the list is stored by
        // reference.
        Content = content;
        Page = page;
    }

    /// <summary>
    /// Gets or Sets Content
    /// </summary>
    [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
    public List<CommissionView> Content { get; set; }

    /// <summary>
    /// Gets or Sets Page
    /// </summary>
    [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
    public DataModels.Sytadex.Common.Model.Page Page { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // The Id bound of each CommissionView and the Page minimums are not checked from here.
        // Validate those objects separately to get their errors.
        yield break;
    }
}
