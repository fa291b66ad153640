using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// BaseShortList
/// </summary>
[DataContract(Name = "BaseShortList")]
public class BaseShortList : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseShortList" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected BaseShortList() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseShortList" /> class.
    /// </summary>
    /// <param name="content">content (required).</param>
    /// <param name="page">page (required).</param>
    public BaseShortList(List<BaseGuidName> content, Page page)
    {
        // The list and the page are stored by reference, not copied. An empty list is allowed.
        Content = content;
        Page = page;
    }

    /// <summary>
    /// Gets or Sets Content
    /// </summary>
    [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
    public List<BaseGuidName> Content { get; set; }

    /// <summary>
    /// Gets or Sets Page
    /// </summary>
    [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
    public Page Page { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Page minimums are not checked through this method, which reports nothing.
        yield break;
    }
}
