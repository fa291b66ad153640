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
    /// Represents AttributeShortList
    /// </summary>
    [DataContract(Name = "AttributeShortList")]
    public class AttributeShortList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeShortList" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeShortList () { }
        /// <summary>
        /// The parameter is optional, so Content may be null despite IsRequired. Because
        /// EmitDefaultValue is true, a null Content is written as null rather than omitted.
        /// </summary>
        public AttributeShortList(List<AttributeShort> content = default(List<AttributeShort>))
        {
            // Stores the caller's list by reference, not a copy.
            Content = content;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<AttributeShort> Content { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing. An empty or null Content passes validation.
            yield break;
        }
    }
}
