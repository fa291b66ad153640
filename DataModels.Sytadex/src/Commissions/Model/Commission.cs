using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// Commission
/// </summary>
[DataContract(Name = "Commission")]
public class Commission : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="Commission" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected Commission() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="Commission" /> class.
    /// </summary>
    /// <param name="id">Generated Id (required).</param>
    /// <param name="guid">Generated Guid (required).</param>
    /// <param name="organization">organization (required).</param>
    /// <param name="subdivision">subdivision (required).</param>
    /// <param name="department">department (required).</param>
    /// <param name="subcommissionType">subcommissionType.</param>
    /// <param name="begin">begin (required).</param>
    /// <param name="end">end (required).</param>
    /// <param name="name">name (required).</param>
    /// <param name="note">note.</param>
    public Commission(int id, Guid guid, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort organization, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort subdivision, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort department, DataModels.Sytadex.Common.Model.BaseGuidNameCode subcommissionType, DateOnly begin, DateOnly end, string name, string note)
    {
        // Required members are assigned first and optional ones later. The order has no effect,
        // because these are plain auto-properties.
        Id = id;
        Guid = guid;
        Organization = organization;
        Subdivision = subdivision;
        Department = department;
        Begin = begin;
        End = end;
        Name = name;
        // SubcommissionType and Note are optional. When null, they are left out of the output
        // because EmitDefaultValue is false.
        SubcommissionType = subcommissionType;
        Note = note;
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
    /// Gets or Sets Organization
    /// </summary>
    [DataMember(Name = "organization", IsRequired = true, EmitDefaultValue = true)]
    public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Organization { get; set; }

    /// <summary>
    /// Gets or Sets Subdivision
    /// </summary>
    [DataMember(Name = "subdivision", IsRequired = true, EmitDefaultValue = true)]
    public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Subdivision { get; set; }

    /// <summary>
    /// Gets or Sets Department
    /// </summary>
    [DataMember(Name = "department", IsRequired = true, EmitDefaultValue = true)]
    public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Department { get; set; }

    /// <summary>
    /// Gets or Sets SubcommissionType
    /// </summary>
    [DataMember(Name = "subcommissionType", EmitDefaultValue = false)]
    public DataModels.Sytadex.Common.Model.BaseGuidNameCode SubcommissionType { get; set; }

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
        // Id (int) minimum
        if (Id < (int)0)
        {
            // Id has a lower bound of 0 and no upper bound. An Id of 0 passes; -1 fails.
            yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
        }

        // Only Id is checked. The organization units and the Begin and End pair get no rule here.
        yield break;
    }
}
