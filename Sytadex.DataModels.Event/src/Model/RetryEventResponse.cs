using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytadex.DataModels.Event.Model
{
    /// <summary>
    /// Holds response from retrying a the event.
    /// </summary>
    [DataContract(Name = "RetryEventResponse")]
    public class RetryEventResponse : IValidatableObject
    {
        /// <summary>
        /// The topic the event was forwarded to.
        /// </summary>
        /// <value>The topic the event was forwarded to.</value>
        [DataMember(Name = "topicName", EmitDefaultValue = false)]
        public string TopicName { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are returned, so a null or empty TopicName passes. A null TopicName is
            // omitted from serialized output because EmitDefaultValue is false.
            yield break;
        }
    }
}
