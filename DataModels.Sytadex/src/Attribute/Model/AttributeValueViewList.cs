using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Attribute.Model
{
    /// <summary>
    /// Represents AttributeValueViewList
    /// </summary>
    [DataContract(Name = "AttributeValueViewList")]
    public class AttributeValueViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeValueViewList" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="page">page.</param>
        public AttributeValueViewList(AttributeValueView content = default(AttributeValueView), DataModels.Sytadex.Common.Model.Page page = default(DataModels.Sytadex.Common.Model.Page))
        {
            // Content holds a single AttributeValueView, not a list. This is the only constructor,
            // so deserializers pass members in through its parameters by name.
            Content = content;
            // Content and Page are both optional and are left out of the output when null.
            Page = page;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public AttributeValueView Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", EmitDefaultValue = false)]
        public DataModels.Sytadex.Common.Model.Page Page { get; set; }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing.
            yield break;
        }
    }
}
