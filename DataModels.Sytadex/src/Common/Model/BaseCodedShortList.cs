using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// BaseCodedShortList
/// </summary>
[DataContract(Name = "BaseCodedShortList")]
public class BaseCodedShortList : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseCodedShortList" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected BaseCodedShortList() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseCodedShortList" /> class.
    /// </summary>
    /// <param name="content">content (required).</param>
    /// <param name="page">page (required).</param>
    public BaseCodedShortList(List<BaseGuidNameCode> content, Page page)
    {
        // The list and the page are kept by reference, not copied. An empty list is allowed, and a
        // null one is stored as given.
        Content = content;
        Page = page;
    }

    /// <summary>
    /// Gets or Sets Content
    /// </summary>
    [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
    public List<BaseGuidNameCode> Content { get; set; }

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
        // Page has its own minimum checks, but this method does not reach them and reports
        // nothing.
        yield break;
    }
}
