using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// UserShort
/// </summary>
[DataContract(Name = "UserShort")]
public class UserShort : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="UserShort" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected UserShort() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserShort" /> class.
    /// </summary>
    /// <param name="guid">guid (required).</param>
    /// <param name="fio">fio (required).</param>
    public UserShort(Guid guid, string fio)
    {
        // Both members are required and emitted even at default values, so a default Guid is still
        // written.
        Guid = guid;
        Fio = fio;
    }

    /// <summary>
    /// Gets or Sets Guid
    /// </summary>
    [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
    public Guid Guid { get; set; }

    /// <summary>
    /// Gets or Sets Fio
    /// </summary>
    [DataMember(Name = "fio", IsRequired = true, EmitDefaultValue = true)]
    public string Fio { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Neither Guid nor Fio is checked, and validation reports nothing.
        yield break;
    }
}
