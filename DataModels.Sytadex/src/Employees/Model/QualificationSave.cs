using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Employees.Model;

/// <summary>
/// QualificationSave
/// </summary>
[DataContract(Name = "QualificationSave")]
public class QualificationSave : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="QualificationSave" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected QualificationSave() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="QualificationSave" /> class.
    /// </summary>
    /// <param name="specialityId">specialityId (required).</param>
    /// <param name="categoryId">categoryId (required).</param>
    /// <param name="begin">begin (required).</param>
    /// <param name="end">end (required).</param>
    public QualificationSave(int specialityId, int categoryId, DateOnly begin, DateOnly end)
    {
        // All four values are required, and EmitDefaultValue is true, so default values are still
        // written out. For example, a CategoryId of 0 is sent as 0 rather than left out.
        SpecialityId = specialityId;
        CategoryId = categoryId;
        Begin = begin;
        End = end;
    }

    /// <summary>
    /// Gets or Sets SpecialityId
    /// </summary>
    [DataMember(Name = "specialityId", IsRequired = true, EmitDefaultValue = true)]
    public int SpecialityId { get; set; }

    /// <summary>
    /// Gets or Sets CategoryId
    /// </summary>
    [DataMember(Name = "categoryId", IsRequired = true, EmitDefaultValue = true)]
    public int CategoryId { get; set; }

    /// <summary>
    /// Gets or Sets Begin
    /// </summary>
    [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Gets or Sets End
    /// </summary>
    [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
    public DateOnly End { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Nothing is checked here, so validation passes for any values, including an End earlier
        // than Begin.
        yield break;
    }
}
