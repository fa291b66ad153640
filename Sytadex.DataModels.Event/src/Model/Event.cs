#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytadex.DataModels.Event.Model
{
    /// <summary>
    /// Event about a new data model version.
    /// </summary>
    [DataContract(Name = "Event")]
    public class Event : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets EventType
        /// </summary>
        public enum EventTypeEnum
        {
            /// <summary>
            /// Enum Created for created
            /// </summary>
            created = 1,
            /// <summary>
            /// Enum Updated for updated
            /// </summary>
            updated = 2,
            /// <summary>
            /// Enum Deleted for deleted
            /// </summary>
            deleted = 3,
            /// <summary>
            /// Enum Merged for merged
            /// </summary>
            merged = 4
        }

        /// <summary>
        /// Gets or Sets EventType
        /// </summary>
        [DataMember(Name = "eventType", IsRequired = true, EmitDefaultValue = true)]
        public EventTypeEnum EventType { get; set; }

        /// <summary>
        /// Gets or Sets ApplicationId
        /// </summary>
        [DataMember(Name = "applicationId", IsRequired = true, EmitDefaultValue = true)]
        public string ApplicationId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets RequestId
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public Guid? RequestId { get; set; }

        /// <summary>
        /// Gets or Sets EventName
        /// </summary>
        [DataMember(Name = "eventName", IsRequired = true, EmitDefaultValue = true)]
        public string EventName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets EventDateTime
        /// </summary>
        [DataMember(Name = "eventDateTime", EmitDefaultValue = false)]
        public DateTime? EventDateTime { get; set; }

        /// <summary>
        /// Gets or Sets EventData
        /// </summary>
        [DataMember(Name = "eventData", IsRequired = true, EmitDefaultValue = true)]
        public object EventData { get; set; } = new();

        /// <summary>
        /// Gets or Sets VarVersion
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        public string? VarVersion { get; set; }

        /// <summary>
        /// Gets or Sets B3
        /// </summary>
        [DataMember(Name = "b3", EmitDefaultValue = false)]
        [Obsolete]
        public string? B3 { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are returned, so validation never rejects an instance. That includes an
            // EventType of 0, which names no enum member, and empty ApplicationId or EventName
            // strings. IsRequired on DataMember is checked only by the data contract serializer,
            // never here. Because EmitDefaultValue is false, a null RequestId, EventDateTime,
            // VarVersion or B3 is left out of serialized output.
            yield break;
        }
    }
}
