using DataModels.Sytadex.Common.Model;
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
    /// Data contract for a downtime period of equipment as read back. Reason is a nested
    /// BaseGuidNameCode, whereas EquipmentDowntimeSave carries only ReasonId.
    /// </summary>
    [DataContract(Name = "EquipmentDowntime")]
    public class EquipmentDowntime : IValidatableObject
    {
        /// <summary>
        /// For deserializers. Reason, Document and Note start as null, Id as 0 and Guid as
        /// Guid.Empty.
        /// </summary>
        [JsonConstructorAttribute]
        protected EquipmentDowntime() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentDowntime" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="reason">reason (required).</param>
        /// <param name="document">document (required).</param>
        /// <param name="note">note.</param>
        public EquipmentDowntime(int id, Guid guid, DateOnly begin, DateOnly end, BaseGuidNameCode reason, string document, string note)
        {
            // Stored as given. End is not compared with Begin, and Document is required by
            // contract yet may still arrive null here.
            Id = id;
            Guid = guid;
            Begin = begin;
            End = end;
            Reason = reason;
            Document = document;
            Note = note;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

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
        /// Gets or Sets Reason
        /// </summary>
        [DataMember(Name = "reason", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode Reason { get; set; }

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
        /// Always yields no results, so a null Reason or Document passes validation.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
