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
    /// Represents AttributeShortDataEnum
    /// </summary>
    [DataContract(Name = "AttributeShort_dataEnum")]
    public class AttributeShortDataEnum : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeShortDataEnum" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeShortDataEnum () { }
        /// <summary>
        /// A bare call gives Id 0 and a null Name. Both are still written on output because
        /// EmitDefaultValue is true.
        /// </summary>
        public AttributeShortDataEnum(int id = default(int), string name = default(string))
        {
            Id = id;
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
            // Yields nothing, so every instance passes validation, including one with Id 0 or a
            // null Name.
            yield break;
        }
    }
}
