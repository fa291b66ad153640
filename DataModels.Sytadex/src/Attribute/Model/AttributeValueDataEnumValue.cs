using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Attribute.Model
{
    /// <summary>
    /// Represents AttributeValueDataEnumValue
    /// </summary>
    [DataContract(Name = "AttributeValue_dataEnumValue")]
    public class AttributeValueDataEnumValue : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueDataEnumValue" /> class.
        /// </summary>
        /// <param name="id">id.</param>
        /// <param name="value">value.</param>
        public AttributeValueDataEnumValue(int? id = default(int?), string value = default(string))
        {
            // This type has no parameterless constructor, so a deserializer has to go through this
            // one, matching parameters to JSON members by name. Both members are optional.
            Id = id;
            // Id and Value are left out of the output when null. An Id of 0 is still written.
            Value = value;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing.
            yield break;
        }
    }
}
