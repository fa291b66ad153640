using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Attribute.Model
{
    /// <summary>
    /// Represents AttributeValueAttribute
    /// </summary>
    [DataContract(Name = "AttributeValue_attribute")]
    public class AttributeValueAttribute : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueAttribute" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueAttribute () { }
        /// <summary>
        /// Id here is an int, while AttributeValueViewAttribute's Id is a string, so the two types
        /// cannot stand in for each other. A bare call gives Id 0 and a null Name.
        /// </summary>
        public AttributeValueAttribute(int id = default(int), string name = default(string))
        {
            Id = id;
            // Name is required and, when null, is written as null rather than omitted.
            Name = name;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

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
            // Yields nothing, so an Id of 0 or a null Name passes validation.
            yield break;
        }
    }
}
