using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Event.Model
{ 
    /// <summary>
    /// Data contract for an event message. EventData is typed object, so a deserializer without
    /// type information yields a generic JSON value for it (JObject under Newtonsoft.Json,
    /// JsonElement under System.Text.Json).
    /// </summary>
    [DataContract(Name = "Event")]
    public class Event : IValidatableObject
    {

        private class EventTypeEnumConverter : JsonStringEnumConverter
        {
            public EventTypeEnumConverter() : base(JsonNamingPolicy.CamelCase, true) { }
        }

        /// <summary>
        /// Gets or Sets EventType
        /// </summary>
        [JsonConverter(typeof(EventTypeEnumConverter))]
        public enum EventTypeEnum
        {
            /// <summary>
            /// Enum CreatedEnum for created
            /// </summary>
            [EnumMember(Value = "created")]
            Created = 1,

            /// <summary>
            /// Enum UpdatedEnum for updated
            /// </summary>
            [EnumMember(Value = "updated")]
            Updated = 2,

            /// <summary>
            /// Enum DeletedEnum for deleted
            /// </summary>
            [EnumMember(Value = "deleted")]
            Deleted = 3,

            /// <summary>
            /// Enum MergedEnum for merged
            /// </summary>
            [EnumMember(Value = "merged")]
            Merged = 4
        }

        /// <summary>
        /// Gets or Sets EventType
        /// </summary>
        [DataMember(Name = "eventType", IsRequired = true, EmitDefaultValue = true)]
        public EventTypeEnum EventType { get; set; }
        /// <summary>
        /// For deserializers. EventType starts at 0, which matches no member because the enum
        /// begins at Created = 1, so an instance left unfilled holds an undefined EventType.
        /// </summary>
        [JsonConstructorAttribute]
        protected Event() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Event" /> class.
        /// </summary>
        /// <param name="applicationId">applicationId (required).</param>
        /// <param name="requestId">requestId.</param>
        /// <param name="eventName">eventName (required).</param>
        /// <param name="eventType">eventType (required).</param>
        /// <param name="eventDateTime">eventDateTime.</param>
        /// <param name="varVersion">varVersion.</param>
        /// <param name="b3">b3.</param>
        /// <param name="eventData">eventData (required).</param>
        public Event(string applicationId, Guid? requestId, string eventName, EventTypeEnum eventType, DateTime? eventDateTime, string varVersion, string b3, object eventData)
        {
            // Required members are assigned first and optional ones after. The order has no effect
            // on the result.
            ApplicationId = applicationId;
            EventName = eventName;
            EventType = eventType;
            EventData = eventData;
            // RequestId and EventDateTime are nullable, and null drops them from data-contract
            // output.
            RequestId = requestId;
            EventDateTime = eventDateTime;
            // VarVersion maps to the JSON name "version", not "varVersion".
            VarVersion = varVersion;
            B3 = b3;
        }

        /// <summary>
        /// Gets or Sets ApplicationId
        /// </summary>
        [DataMember(Name = "applicationId", IsRequired = true, EmitDefaultValue = true)]
        public string ApplicationId { get; set; }

        /// <summary>
        /// Gets or Sets RequestId
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public Guid? RequestId { get; set; }

        /// <summary>
        /// Gets or Sets EventName
        /// </summary>
        [DataMember(Name = "eventName", IsRequired = true, EmitDefaultValue = true)]
        public string EventName { get; set; }

        /// <summary>
        /// Gets or Sets EventDateTime
        /// </summary>
        [DataMember(Name = "eventDateTime", EmitDefaultValue = false)]
        public DateTime? EventDateTime { get; set; }

        /// <summary>
        /// Gets or Sets VarVersion
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        public string VarVersion { get; set; }

        /// <summary>
        /// Gets or Sets B3
        /// </summary>
        [DataMember(Name = "b3", EmitDefaultValue = false)]
        public string B3 { get; set; }

        /// <summary>
        /// Gets or Sets EventData
        /// </summary>
        [DataMember(Name = "eventData", IsRequired = true, EmitDefaultValue = true)]
        public object EventData { get; set; }


        /// <summary>
        /// Returns no results. EventType is not checked against the defined members, and a null
        /// EventData passes.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
