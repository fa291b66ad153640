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
    /// Represents AttributeValueSave
    /// </summary>
    [DataContract(Name = "AttributeValueSave")]
    public class AttributeValueSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueSave" /> class.
        /// </summary>
        /// <param name="id">id.</param>
        /// <param name="entity">entity.</param>
        /// <param name="entityId">entityId.</param>
        /// <param name="attributeId">attributeId (required).</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="dataEnumValueId">dataEnumValueId.</param>
        /// <param name="value">value.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueSave () { }
        /// <summary>
        /// Id is a string here, while EntityId and AttributeId are ints. A bare call gives
        /// AttributeId 0 and both dates 0001-01-01. All three are written because EmitDefaultValue
        /// is true.
        /// </summary>
        public AttributeValueSave(string id = default(string), string entity = default(string), int? entityId = default(int?), int attributeId = default(int), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), int? dataEnumValueId = default(int?), string value = default(string))
        {
            // Required members are assigned first. The order has no effect, because each setter
            // only stores its value.
            AttributeId = attributeId;
            Begin = begin;
            // End is not compared with Begin here. An end date before the begin date is stored as
            // given.
            End = end;
            // Id, Entity, EntityId, DataEnumValueId and Value are omitted from the output when
            // null. An EntityId or DataEnumValueId of 0 is still written.
            Id = id;
            Entity = entity;
            EntityId = entityId;
            DataEnumValueId = dataEnumValueId;
            Value = value;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Entity
        /// </summary>
        [DataMember(Name = "entity", EmitDefaultValue = false)]
        public string Entity { get; set; }

        /// <summary>
        /// Gets or Sets EntityId
        /// </summary>
        [DataMember(Name = "entityId", EmitDefaultValue = false)]
        public int? EntityId { get; set; }

        /// <summary>
        /// Gets or Sets AttributeId
        /// </summary>
        [DataMember(Name = "attributeId", IsRequired = true, EmitDefaultValue = true)]
        public int AttributeId { get; set; }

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
        /// Gets or Sets DataEnumValueId
        /// </summary>
        [DataMember(Name = "dataEnumValueId", EmitDefaultValue = false)]
        public int? DataEnumValueId { get; set; }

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
            // Always yields nothing, so required members and the date pair are not checked by
            // validation.
            yield break;
        }
    }
}
