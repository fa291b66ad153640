using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// CommissionMemberSave
/// </summary>
[DataContract(Name = "CommissionMemberSave")]
public class CommissionMemberSave : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionMemberSave" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected CommissionMemberSave() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionMemberSave" /> class.
    /// </summary>
    /// <param name="commissionId">commissionId (required).</param>
    /// <param name="positionId">positionId (required).</param>
    /// <param name="commissionRoleId">commissionRoleId (required).</param>
    /// <param name="isHead">isHead (required).</param>
    /// <param name="note">note.</param>
    public CommissionMemberSave(int commissionId, int positionId, int commissionRoleId, bool isHead, string note)
    {
        // The three ids are required and always emitted, so 0 is sent as 0. They carry no range
        // check.
        CommissionId = commissionId;
        PositionId = positionId;
        CommissionRoleId = commissionRoleId;
        // IsHead is required and default values are emitted, so false is written explicitly
        // instead of being dropped.
        IsHead = isHead;
        // Note is optional, and a null Note is left out of the output.
        Note = note;
    }

    /// <summary>
    /// Gets or Sets CommissionId
    /// </summary>
    [DataMember(Name = "commissionId", IsRequired = true, EmitDefaultValue = true)]
    public int CommissionId { get; set; }

    /// <summary>
    /// Gets or Sets PositionId
    /// </summary>
    [DataMember(Name = "positionId", IsRequired = true, EmitDefaultValue = true)]
    public int PositionId { get; set; }

    /// <summary>
    /// Gets or Sets CommissionRoleId
    /// </summary>
    [DataMember(Name = "commissionRoleId", IsRequired = true, EmitDefaultValue = true)]
    public int CommissionRoleId { get; set; }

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
        // No rules are checked for this type.
        yield break;
    }
}
