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
    /// Represents AttributeValue with children
    /// </summary>
    [DataContract(Name = "AttributeValueWithChildren")]
    public class AttributeValueWithChildren : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueWithChildren" /> class.
        /// </summary>
        /// <param name="parentAttributeValue">parentAttributeValue (required).</param>
        /// <param name="childAttributeValues">childAttributeValues.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueWithChildren () { }
        /// <summary>
        /// ParentAttributeValue is required but stays null on a bare call. Nothing in this type
        /// ties the children to the parent or checks their dates against it.
        /// </summary>
        public AttributeValueWithChildren(AttributeValue parentAttributeValue = default(AttributeValue), List<AttributeValue> childAttributeValues = default(List<AttributeValue>))
        {
            ParentAttributeValue = parentAttributeValue;
            // Stores the caller's list by reference. When null it is omitted from the output, and
            // an empty list is written as [].
            ChildAttributeValues = childAttributeValues;
        }
        
        /// <summary>
        /// Gets or Sets ParentAttributeValue
        /// </summary>
        [DataMember(Name = "parentAttributeValue", IsRequired = true, EmitDefaultValue = true)]
        public AttributeValue ParentAttributeValue { get; set; }

        /// <summary>
        /// Gets or Sets ChildAttributeValues
        /// </summary>
        [DataMember(Name = "childAttributeValues", EmitDefaultValue = false)]
        public List<AttributeValue> ChildAttributeValues { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so validation accepts a null parent.
            yield break;
        }
    }
}
