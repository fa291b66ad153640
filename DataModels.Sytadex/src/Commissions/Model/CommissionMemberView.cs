using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// CommissionMemberView
/// </summary>
[DataContract(Name = "CommissionMemberView")]
public class CommissionMemberView : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionMemberView" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected CommissionMemberView() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionMemberView" /> class.
    /// </summary>
    /// <param name="commissionRole">commissionRole (required).</param>
    /// <param name="subcommissionType">subcommissionType.</param>
    /// <param name="position">position.</param>
    /// <param name="employee">employee.</param>
    /// <param name="isHead">isHead (required).</param>
    /// <param name="note">note.</param>
    public CommissionMemberView(DataModels.Sytadex.Common.Model.BaseGuidNameCode commissionRole, DataModels.Sytadex.Common.Model.BaseGuidNameCode subcommissionType, DataModels.Sytadex.Common.Model.BaseGuidNameCode position, DataModels.Sytadex.Organizations.Common.Model.EmployeeShort employee, bool isHead, string note)
    {
        // Only CommissionRole and IsHead are required. They are assigned before the optional
        // members, which does not change the result.
        CommissionRole = commissionRole;
        IsHead = isHead;
        // SubcommissionType, Position, Employee and Note may be null. A null one is left out of
        // the output, since EmitDefaultValue is false.
        SubcommissionType = subcommissionType;
        Position = position;
        Employee = employee;
        Note = note;
    }

    /// <summary>
    /// Gets or Sets CommissionRole
    /// </summary>
    [DataMember(Name = "commissionRole", IsRequired = true, EmitDefaultValue = true)]
    public DataModels.Sytadex.Common.Model.BaseGuidNameCode CommissionRole { get; set; }

    /// <summary>
    /// Gets or Sets SubcommissionType
    /// </summary>
    [DataMember(Name = "subcommissionType", EmitDefaultValue = false)]
    public DataModels.Sytadex.Common.Model.BaseGuidNameCode SubcommissionType { get; set; }

    /// <summary>
    /// Gets or Sets Position
    /// </summary>
    [DataMember(Name = "position", EmitDefaultValue = false)]
    public DataModels.Sytadex.Common.Model.BaseGuidNameCode Position { get; set; }

    /// <summary>
    /// Gets or Sets Employee
    /// </summary>
    [DataMember(Name = "employee", EmitDefaultValue = false)]
    public DataModels.Sytadex.Organizations.Common.Model.EmployeeShort Employee { get; set; }

    /// <summary>
    /// Gets or Sets IsHead
    /// </summary>
    [DataMember(Name = "isHead", IsRequired = true, EmitDefaultValue = true)]
    public bool IsHead { get; set; }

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
        // Nested objects are not validated through this method. It reports nothing, even for a
        // null CommissionRole.
        yield break;
    }
}
