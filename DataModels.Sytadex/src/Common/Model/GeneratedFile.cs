using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Common.Model;

/// <summary>
/// GeneratedFile
/// </summary>
[DataContract(Name = "GeneratedFile")]
public class GeneratedFile : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneratedFile" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected GeneratedFile() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="GeneratedFile" /> class.
    /// </summary>
    /// <param name="format">Format of a generated file (required).</param>
    /// <param name="data">File content (required).</param>
    public GeneratedFile(string format, byte[] data)
    {
        // Data is kept by reference, so later changes to the caller's array show in this object.
        // Serializers write a byte array as a base64 string.
        Format = format;
        Data = data;
    }

    /// <summary>
    /// Format of a generated file
    /// </summary>
    /// <value>Format of a generated file</value>
    [DataMember(Name = "format", IsRequired = true, EmitDefaultValue = true)]
    public string Format { get; set; }

    /// <summary>
    /// File content
    /// </summary>
    /// <value>File content</value>
    [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
    public byte[] Data { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Neither Format nor Data is checked, so an empty array passes.
        yield break;
    }
}
