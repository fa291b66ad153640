using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// BaseGuidName
/// </summary>
[DataContract(Name = "BaseGuidName")]
public class BaseGuidName : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGuidName" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected BaseGuidName() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGuidName" /> class.
    /// </summary>
    /// <param name="id">Generated Id (required).</param>
    /// <param name="guid">Generated Guid (required).</param>
    /// <param name="name">Name (required).</param>
    public BaseGuidName(int id, Guid guid, string name)
    {
        // Id, Guid and Name are required. Default values are emitted, so an Id of 0 or a default
        // Guid is still written out.
        Id = id;
        Guid = guid;
        Name = name;
    }

    /// <summary>
    /// Generated Id
    /// </summary>
    /// <value>Generated Id</value>
    [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
    public int Id { get; set; }

    /// <summary>
    /// Generated Guid
    /// </summary>
    /// <value>Generated Guid</value>
    [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
    public Guid Guid { get; set; }

    /// <summary>
    /// Name
    /// </summary>
    /// <value>Name</value>
    [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
    public string Name { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No rules are checked for this type, so a null Name passes validation.
        yield break;
    }
}
