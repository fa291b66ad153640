using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Commissions.Model;

/// <summary>
/// CommissionView
/// </summary>
[DataContract(Name = "CommissionView")]
public class CommissionView : IValidatableObject
{

    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionView" /> class.
    /// </summary>
    [JsonConstructorAttribute]
    protected CommissionView() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="CommissionView" /> class.
    /// </summary>
    /// <param name="id">Generated Id (required).</param>
    /// <param name="guid">Generated Guid (required).</param>
    /// <param name="subcommissionType">subcommissionType.</param>
    /// <param name="begin">begin (required).</param>
    /// <param name="end">end (required).</param>
    /// <param name="name">name (required).</param>
    public CommissionView(int id, Guid guid, DataModels.Sytadex.Common.Model.BaseGuidNameCode subcommissionType, DateOnly begin, DateOnly end, string name)
    {
        // Unlike Commission, this view carries no organization units. Its required members are Id,
        // Guid, Begin, End and Name.
        Id = id;
        Guid = guid;
        Begin = begin;
        End = end;
        Name = name;
        // SubcommissionType is optional and is left out of the output when null.
        SubcommissionType = subcommissionType;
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
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Id (int) minimum
        if (Id < (int)0)
        {
            // This is the same bound as Commission.Id, with no upper limit. An Id of 0 passes; -1
            // fails.
            yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
        }

        // Only Id is checked; Begin and End are not compared.
        yield break;
    }
}
