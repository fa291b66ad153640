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
    /// Represents AttributeValueSaveResponse
    /// </summary>
    [DataContract(Name = "AttributeValueSaveResponse")]
    public class AttributeValueSaveResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueSaveResponse" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="childAttributeValues">childAttributeValues.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeValueSaveResponse () { }
        /// <summary>
        /// Id is required and written even when 0, which is what a bare call gives. The child
        /// entries use the common SaveResponse type, not this one.
        /// </summary>
        public AttributeValueSaveResponse(int id = default(int), List<DataModels.Sytadex.Common.Model.SaveResponse> childAttributeValues = default(List<DataModels.Sytadex.Common.Model.SaveResponse>))
        {
            Id = id;
            // The list is stored by reference. When it is null it is omitted from the output, and
            // an empty list is still written as [].
            ChildAttributeValues = childAttributeValues;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets ChildAttributeValues
        /// </summary>
        [DataMember(Name = "childAttributeValues", EmitDefaultValue = false)]
        public List<DataModels.Sytadex.Common.Model.SaveResponse> ChildAttributeValues { get; set; }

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
