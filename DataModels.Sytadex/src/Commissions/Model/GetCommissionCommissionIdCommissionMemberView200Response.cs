using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// GetCommissionCommissionIdCommissionMemberView200Response
/// </summary>
[DataContract(Name = "get_commission_commissionId_commission_member_view_200_response")]
public class GetCommissionCommissionIdCommissionMemberView200Response : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="GetCommissionCommissionIdCommissionMemberView200Response" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected GetCommissionCommissionIdCommissionMemberView200Response() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="GetCommissionCommissionIdCommissionMemberView200Response" /> class.
    /// </summary>
    /// <param name="content">content (required).</param>
    /// <param name="page">page (required).</param>
    public GetCommissionCommissionIdCommissionMemberView200Response(List<CommissionMemberView> content, DataModels.Sytadex.Common.Model.Page page)
    {
        // The contract name is the snake_case response name, while the members use camelCase. The
        // list is kept by reference, not copied.
        Content = content;
        Page = page;
    }

    /// <summary>
    /// Gets or Sets Content
    /// </summary>
    [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
    public List<CommissionMemberView> Content { get; set; }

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
        // Neither the page minimums nor any rules of the listed members run through this method;
        // it reports nothing.
        yield break;
    }
}
