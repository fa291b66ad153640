using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Event.Model
{ 
    /// <summary>
    /// Reply carrying a topic name. It has no parameterless constructor, so deserializers must bind
    /// through the topicName parameter.
    /// </summary>
    [DataContract(Name = "RetryEventResponse")]
    public class RetryEventResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RetryEventResponse" /> class.
        /// </summary>
        /// <param name="topicName">topicName.</param>
        public RetryEventResponse(string topicName)
        {
            TopicName = topicName;
        }

        /// <summary>
        /// Gets or Sets TopicName
        /// </summary>
        [DataMember(Name = "topicName", EmitDefaultValue = false)]
        public string TopicName { get; set; }


        /// <summary>
        /// Always empty. A null TopicName is accepted and left out of data-contract output.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
