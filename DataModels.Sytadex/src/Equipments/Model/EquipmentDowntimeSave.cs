using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{ 
    /// <summary>
    /// Write-side form of a downtime period. It has no id or guid and refers to the reason by
    /// ReasonId instead of a nested object.
    /// </summary>
    [DataContract(Name = "EquipmentDowntimeSave")]
    public class EquipmentDowntimeSave : IValidatableObject
    {
        /// <summary>
        /// For deserializers. ReasonId starts at 0 and both dates at DateOnly.MinValue.
        /// </summary>
        [JsonConstructorAttribute]
        protected EquipmentDowntimeSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentDowntimeSave" /> class.
        /// </summary>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="reasonId">reasonId (required).</param>
        /// <param name="document">document (required).</param>
        /// <param name="note">note.</param>
        public EquipmentDowntimeSave(DateOnly begin, DateOnly end, int reasonId, string document, string note)
        {
            // No checks are made here: Begin may fall after End, and reasonId is taken as given.
            Begin = begin;
            End = end;
            ReasonId = reasonId;
            Document = document;
            Note = note;
        }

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
        /// Gets or Sets ReasonId
        /// </summary>
        [DataMember(Name = "reasonId", IsRequired = true, EmitDefaultValue = true)]
        public int ReasonId { get; set; }

        /// <summary>
        /// Gets or Sets Document
        /// </summary>
        [DataMember(Name = "document", IsRequired = true, EmitDefaultValue = true)]
        public string Document { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }


        /// <summary>
        /// Returns nothing, so a ReasonId of 0 or a null Document passes validation.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
