using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using DataModels.Sytadex.Common.Model;

namespace DataModels.Sytadex.Resources.Model
{
    /// <summary>
    /// GetEntityEntityIdResourceView200Response
    /// </summary>
    [DataContract(Name = "get_entity_entityId_resource_view_200_response")]
    public class GetEntityEntityIdResourceView200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetEntityEntityIdResourceView200Response" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetEntityEntityIdResourceView200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetEntityEntityIdResourceView200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetEntityEntityIdResourceView200Response(List<ResourceView> content, Page page)
        {
            // Stores the list and page as given, with no null check, so an empty Content list is
            // kept as it is. The protected parameterless constructor is the one marked for JSON.
            // Content and Page are required with EmitDefaultValue true, so under DataContract
            // serialization they are written even when null.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<ResourceView> Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
        public Page Page { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results and does not descend into Content. Each ResourceView's own Id
            // check runs only when that item is validated on its own.
            yield break;
        }
    }

}
