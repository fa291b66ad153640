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
    /// Represents AttributeValueView
    /// </summary>
    [DataContract(Name = "AttributeValue")]
    public class AttributeValue : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValue" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="attribute">attribute (required).</param>
        /// <param name="attributeGroup">attributeGroup.</param>
        /// <param name="dataEnumValue">dataEnumValue.</param>
        /// <param name="value">value.</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValue () { }
        /// <summary>
        /// Every parameter has a default, so a bare call gives Id 0, a null Attribute and both
        /// dates at 0001-01-01, the default DateOnly.
        /// </summary>
        public AttributeValue(int id = default(int), AttributeValueAttribute attribute = default(AttributeValueAttribute), AttributeValueAttributeGroup attributeGroup = default(AttributeValueAttributeGroup), AttributeValueDataEnumValue dataEnumValue = default(AttributeValueDataEnumValue), string value = default(string), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly))
        {
            Id = id;
            this.Attribute = attribute;
            // Because EmitDefaultValue is true, a Begin of 0001-01-01 is written out rather than
            // omitted when begin is not passed.
            Begin = begin;
            // End is stored as given. This type does not compare it with Begin, so a period that
            // ends before it starts is kept.
            End = end;
            // AttributeGroup, DataEnumValue and Value are left out of the output when null.
            AttributeGroup = attributeGroup;
            DataEnumValue = dataEnumValue;
            Value = value;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Attribute
        /// </summary>
        [DataMember(Name = "attribute", IsRequired = true, EmitDefaultValue = true)]
        public AttributeValueAttribute Attribute { get; set; }

        /// <summary>
        /// Gets or Sets AttributeGroup
        /// </summary>
        [DataMember(Name = "attributeGroup", EmitDefaultValue = false)]
        public AttributeValueAttributeGroup AttributeGroup { get; set; }

        /// <summary>
        /// Gets or Sets DataEnumValue
        /// </summary>
        [DataMember(Name = "dataEnumValue", EmitDefaultValue = false)]
        public AttributeValueDataEnumValue DataEnumValue { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Begin
        /// </summary>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Gets or Sets End
        /// </summary>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so neither the required members nor the Begin/End pair are
            // checked here.
            yield break;
        }
    }
}
