using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Brigades.Model
{
    /// <summary>
    /// BrigadeMemberView
    /// </summary>
    [DataContract(Name = "BrigadeMemberView")]
    public class BrigadeMemberView : IValidatableObject
    {
        /// <summary>
        /// Read form of a brigade member that carries referenced entities instead of ids; only
        /// BrigadeRole and IsHead are required. The protected constructor leaves all references
        /// null.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected BrigadeMemberView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BrigadeMemberView" /> class.
        /// </summary>
        /// <param name="brigadeRole">brigadeRole (required).</param>
        /// <param name="equipment">equipment.</param>
        /// <param name="position">position.</param>
        /// <param name="employee">employee.</param>
        /// <param name="isHead">Признак руководителя бригады (required).</param>
        /// <param name="note">Note.</param>
        public BrigadeMemberView(BaseGuidNameCode brigadeRole, BaseGuidNameCode equipment, BaseGuidNameCode position, EmployeeShort employee, bool isHead, string note)
        {
            // References are stored as given, and a null BrigadeRole is not rejected here.
            BrigadeRole = brigadeRole;
            IsHead = isHead;
            // Equipment, Position and Employee may be null, and null ones are left out of output,
            // so readers must handle missing keys.
            Equipment = equipment;
            Position = position;
            Employee = employee;
            Note = note;
        }

        /// <summary>
        /// Gets or Sets BrigadeRole
        /// </summary>
        [DataMember(Name = "brigadeRole", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode BrigadeRole { get; set; }

        /// <summary>
        /// Gets or Sets Equipment
        /// </summary>
        [DataMember(Name = "equipment", EmitDefaultValue = false)]
        public BaseGuidNameCode Equipment { get; set; }

        /// <summary>
        /// Gets or Sets Position
        /// </summary>
        [DataMember(Name = "position", EmitDefaultValue = false)]
        public BaseGuidNameCode Position { get; set; }

        /// <summary>
        /// Gets or Sets Employee
        /// </summary>
        [DataMember(Name = "employee", EmitDefaultValue = false)]
        public EmployeeShort Employee { get; set; }

        /// <summary>
        /// Признак руководителя бригады
        /// </summary>
        /// <value>Признак руководителя бригады</value>
        [DataMember(Name = "isHead", IsRequired = true, EmitDefaultValue = true)]
        public bool IsHead { get; set; }
                    
        /// <summary>
        /// Note
        /// </summary>
        /// <value>Note</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing; the nested BaseGuidNameCode and EmployeeShort objects are not
            // validated through this method.
            yield break;
        }
    }
}
