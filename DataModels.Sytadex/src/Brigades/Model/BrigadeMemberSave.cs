using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Brigades.Model
{
    /// <summary>
    /// BrigadeMemberSave
    /// </summary>
    [DataContract(Name = "BrigadeMemberSave")]
    public class BrigadeMemberSave : IValidatableObject
    {
        /// <summary>
        /// Input linking a member to a brigade by ids. The protected constructor leaves BrigadeId
        /// and BrigadeRoleId at 0 and IsHead false.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected BrigadeMemberSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BrigadeMemberSave" /> class.
        /// </summary>
        /// <param name="brigadeId">ID brigade (required).</param>
        /// <param name="equipmentId">ID equipment.</param>
        /// <param name="positionId">ID position.</param>
        /// <param name="brigadeRoleId">ID role (required).</param>
        /// <param name="isHead">Признак руководителя бригады (required).</param>
        /// <param name="note">Note.</param>
        public BrigadeMemberSave(int brigadeId, int? equipmentId, int? positionId, int brigadeRoleId, bool isHead, string note)
        {
            // Ids are stored without checks. Validate sets no minimum for BrigadeId or
            // BrigadeRoleId, so 0 and negative values pass.
            BrigadeId = brigadeId;
            BrigadeRoleId = brigadeRoleId;
            IsHead = isHead;
            // A null EquipmentId or PositionId means none is given, and such keys are left out
            // when written.
            EquipmentId = equipmentId;
            PositionId = positionId;
            Note = note;
        }

        /// <summary>
        /// ID brigade
        /// </summary>
        /// <value>ID brigade</value>
        [DataMember(Name = "brigadeId", IsRequired = true, EmitDefaultValue = true)]
        public int BrigadeId { get; set; }

        /// <summary>
        /// ID equipment
        /// </summary>
        /// <value>ID equipment</value>
        [DataMember(Name = "equipmentId", EmitDefaultValue = false)]
        public int? EquipmentId { get; set; }

        /// <summary>
        /// ID position
        /// </summary>
        /// <value>ID position</value>
        [DataMember(Name = "positionId", EmitDefaultValue = false)]
        public int? PositionId { get; set; }

        /// <summary>
        /// ID role
        /// </summary>
        /// <value>ID role</value>
        [DataMember(Name = "brigadeRoleId", IsRequired = true, EmitDefaultValue = true)]
        public int BrigadeRoleId { get; set; }
                    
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
            // Always yields an empty sequence; none of the fields is checked, IsHead included.
            yield break;
        }
    }
}
