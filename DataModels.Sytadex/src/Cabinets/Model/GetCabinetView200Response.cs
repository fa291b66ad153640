using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Cabinets.Model
{
    /// <summary>
    /// GetCabinetView200Response
    /// </summary>
    [DataContract(Name = "get_cabinet_view_200_response")]
    public class GetCabinetView200Response : IValidatableObject
    {
        /// <summary>
        /// A page of CabinetView rows. The protected constructor leaves Content and Page null for
        /// the serializer to set.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetCabinetView200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetCabinetView200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetCabinetView200Response(List<CabinetView> content, Page page)
        {
            // The list is kept by reference, not copied.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<CabinetView> Content { get; set; }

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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so a null Content or Page passes. Each CabinetView's own Id
            // and Floor checks run only if a caller validates the items directly.
            yield break;
        }
    }
}
