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
    [DataContract(Name = "AttributeValueView")]
    public class AttributeValueView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueView" /> class.
        /// </summary>
        /// <param name="id">id.</param>
        /// <param name="attribute">attribute (required).</param>
        /// <param name="attributeGroupName">attributeGroupName.</param>
        /// <param name="dataEnumValueId">dataEnumValueId.</param>
        /// <param name="value">value (required).</param>
        /// <param name="activityPeriod">activityPeriod (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueView () { }
        /// <summary>
        /// Id is an int? here, unlike AttributeValue's int Id. A view with no Id leaves the member
        /// out of the output instead of writing 0.
        /// </summary>
        public AttributeValueView(int? id = default(int?), AttributeValueViewAttribute attribute = default(AttributeValueViewAttribute), string attributeGroupName = default(string), int? dataEnumValueId = default(int?), string value = default(string), string activityPeriod = default(string))
        {
            // Attribute, Value and ActivityPeriod are required. When not passed they stay null and
            // are written as null.
            this.Attribute = attribute;
            Value = value;
            // ActivityPeriod is a plain string rather than a pair of dates. This type neither
            // parses nor checks its format.
            ActivityPeriod = activityPeriod;
            // Id, AttributeGroupName and DataEnumValueId are left out of the output when null.
            Id = id;
            AttributeGroupName = attributeGroupName;
            DataEnumValueId = dataEnumValueId;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or Sets Attribute
        /// </summary>
        [DataMember(Name = "attribute", IsRequired = true, EmitDefaultValue = true)]
        public AttributeValueViewAttribute Attribute { get; set; }

        /// <summary>
        /// Gets or Sets AttributeGroupName
        /// </summary>
        [DataMember(Name = "attributeGroupName", EmitDefaultValue = false)]
        public string AttributeGroupName { get; set; }

        /// <summary>
        /// Gets or Sets DataEnumValueId
        /// </summary>
        [DataMember(Name = "dataEnumValueId", EmitDefaultValue = false)]
        public int? DataEnumValueId { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets ActivityPeriod
        /// </summary>
        [DataMember(Name = "activityPeriod", IsRequired = true, EmitDefaultValue = true)]
        public string ActivityPeriod { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so required members and the ActivityPeriod format go
            // unchecked.
            yield break;
        }
    }
}
