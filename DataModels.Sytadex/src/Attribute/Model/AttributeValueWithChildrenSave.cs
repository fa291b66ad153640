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
    [DataContract(Name = "AttributeValueWithChildrenSave")]
    public class AttributeValueWithChildrenSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueWithChildrenSave" /> class.
        /// </summary>
        /// <param name="parentAttributeValue">parentAttributeValue (required).</param>
        /// <param name="childAttributeValues">childAttributeValues.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueWithChildrenSave () { }
        /// <summary>
        /// ParentAttributeValue is required but stays null on a bare call. The children are plain
        /// AttributeValueSave entries, with no link to the parent enforced here.
        /// </summary>
        public AttributeValueWithChildrenSave(AttributeValueSave parentAttributeValue = default(AttributeValueSave), List<AttributeValueSave> childAttributeValues = default(List<AttributeValueSave>))
        {
            ParentAttributeValue = parentAttributeValue;
            // Stores the caller's list by reference. When null it is omitted from the output, and
            // an empty list is still written as [].
            ChildAttributeValues = childAttributeValues;
        }
        
        /// <summary>
        /// Gets or Sets ParentAttributeValue
        /// </summary>
        [DataMember(Name = "parentAttributeValue", IsRequired = true, EmitDefaultValue = true)]
        public AttributeValueSave ParentAttributeValue { get; set; }

        /// <summary>
        /// Gets or Sets ChildAttributeValues
        /// </summary>
        [DataMember(Name = "childAttributeValues", EmitDefaultValue = false)]
        public List<AttributeValueSave> ChildAttributeValues { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so validation accepts a missing parent.
            yield break;
        }
    }
}
