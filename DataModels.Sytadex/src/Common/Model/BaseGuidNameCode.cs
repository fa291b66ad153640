using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// BaseGuidNameCode
/// </summary>
[DataContract(Name = "BaseGuidNameCode")]
public class BaseGuidNameCode : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGuidNameCode" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected BaseGuidNameCode() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGuidNameCode" /> class.
    /// </summary>
    /// <param name="id">id (required).</param>
    /// <param name="guid">guid (required).</param>
    /// <param name="code">Code (required).</param>
    /// <param name="name">Name (required).</param>
    public BaseGuidNameCode(int id, Guid guid, string code, string name)
    {
        // All four members are required and written even at default values. For example, an Id of
        // 0 is sent as 0.
        Id = id;
        Guid = guid;
        Code = code;
        Name = name;
    }

    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
    public int Id { get; set; }

    /// <summary>
    /// Gets or Sets Guid
    /// </summary>
    [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
    public Guid Guid { get; set; }

    /// <summary>
    /// Gets or Sets Code
    /// </summary>
    [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
    public string Code { get; set; }

    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
    public string Name { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Code and Name get no length or content checks, so validation reports nothing for any
        // values.
        yield break;
    }
}
