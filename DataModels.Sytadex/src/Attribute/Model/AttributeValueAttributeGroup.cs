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
    /// Represents AttributeValueAttributeGroup
    /// </summary>
    [DataContract(Name = "AttributeValue_attributeGroup")]
    public class AttributeValueAttributeGroup : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueAttributeGroup" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueAttributeGroup () { }
        /// <summary>
        /// A bare call gives Id 0 and a null Name. Both are required and both are written even at
        /// those defaults, because EmitDefaultValue is true.
        /// </summary>
        public AttributeValueAttributeGroup(int id = default(int), string name = default(string))
        {
            Id = id;
            // A null Name is kept as null. No empty-string substitution happens.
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
            // Always yields nothing, so validation accepts every instance.
            yield break;
        }
    }
}
