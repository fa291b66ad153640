using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Cabinets.Model
{
    /// <summary>
    /// GetCabinetShort200Response
    /// </summary>
    [DataContract(Name = "get_cabinet_short_200_response")]
    public class GetCabinetShort200Response : IValidatableObject
    {
        /// <summary>
        /// A page of CabinetShort items with its Page metadata. The protected constructor leaves
        /// Content null rather than as an empty list.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetCabinetShort200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetCabinetShort200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetCabinetShort200Response(List<CabinetShort> content, Page page)
        {
            // The caller's list is stored by reference, so later changes to it are seen through
            // Content.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<CabinetShort> Content { get; set; }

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
            // No checks are made, and the CabinetShort items are not validated through this
            // method. A null or empty list passes.
            yield break;
        }
    }
}
