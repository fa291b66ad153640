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
    /// Represents AttributeValueViewAttribute
    /// </summary>
    [DataContract(Name = "AttributeValueView_attribute")]
    public class AttributeValueViewAttribute : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueViewAttribute" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueViewAttribute () { }
        /// <summary>
        /// Id is a string here, while AttributeValueAttribute's Id is an int. A bare call leaves Id
        /// and Name null, and both are then written as null.
        /// </summary>
        public AttributeValueViewAttribute(string id = default(string), string name = default(string))
        {
            // No trimming or format check is applied to Id; it is stored exactly as given.
            Id = id;
            Name = name;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public string Id { get; set; }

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
            // Always yields nothing, so validation accepts null Id and Name.
            yield break;
        }
    }
}
