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
    /// GetResourceResourceIdResourceServiceView200Response
    /// </summary>
    [DataContract(Name = "get_resource_resourceId_resource_service_view_200_response")]
    public class GetResourceResourceIdResourceServiceView200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetResourceResourceIdResourceServiceView200Response" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetResourceResourceIdResourceServiceView200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetResourceResourceIdResourceServiceView200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetResourceResourceIdResourceServiceView200Response(List<ResourceServiceView> content, Page page)
        {
            // Stores the list and page as given, with no null check. An empty Content list stays
            // empty. Both members are required with EmitDefaultValue true, so under DataContract
            // serialization a null value is still written rather than omitted.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<ResourceServiceView> Content { get; set; }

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
            // Yields no results and does not walk Content. A ResourceServiceView with a negative
            // Id passes here, and its own check runs only when that item is validated separately.
            yield break;
        }
    }

}
