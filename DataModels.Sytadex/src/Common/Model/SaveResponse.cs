using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// SaveResponse
/// </summary>
[DataContract(Name = "SaveResponse")]
public class SaveResponse : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="SaveResponse" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected SaveResponse() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="SaveResponse" /> class.
    /// </summary>
    /// <param name="id">Generated object Id (required).</param>
    public SaveResponse(int id)
    {
        // Id is required and always emitted, so an Id of 0 is sent rather than omitted.
        Id = id;
    }

    /// <summary>
    /// Generated object Id
    /// </summary>
    /// <value>Generated object Id</value>
    [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
    public int Id { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No range is enforced on Id here. Commission, by contrast, rejects a negative Id.
        yield break;
    }
}
