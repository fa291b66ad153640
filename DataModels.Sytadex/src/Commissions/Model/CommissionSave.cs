using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// CommissionSave
/// </summary>
[DataContract(Name = "CommissionSave")]
public class CommissionSave : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionSave" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected CommissionSave() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionSave" /> class.
    /// </summary>
    /// <param name="departmentId">departmentId (required).</param>
    /// <param name="subcommissionTypeId">subcommissionTypeId.</param>
    /// <param name="begin">begin (required).</param>
    /// <param name="end">end (required).</param>
    /// <param name="name">name (required).</param>
    /// <param name="note">note.</param>
    public CommissionSave(int departmentId, int? subcommissionTypeId, DateOnly begin, DateOnly end, string name, string note)
    {
        // DepartmentId, Begin, End and Name are required and written even at default values. For
        // example, a DepartmentId of 0 is sent as 0.
        DepartmentId = departmentId;
        Begin = begin;
        End = end;
        Name = name;
        // SubcommissionTypeId is nullable. A null value is left out of the output, while 0 is
        // written, because only null is the default of int?.
        SubcommissionTypeId = subcommissionTypeId;
        Note = note;
    }

    /// <summary>
    /// Gets or Sets DepartmentId
    /// </summary>
    [DataMember(Name = "departmentId", IsRequired = true, EmitDefaultValue = true)]
    public int DepartmentId { get; set; }

    /// <summary>
    /// Gets or Sets SubcommissionTypeId
    /// </summary>
    [DataMember(Name = "subcommissionTypeId", EmitDefaultValue = false)]
    public int? SubcommissionTypeId { get; set; }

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
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or Sets Note
    /// </summary>
    [DataMember(Name = "note", EmitDefaultValue = false)]
    public string Note { get; set; }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No rules are checked, so an End before Begin or a null Name passes.
        yield break;
    }
}
