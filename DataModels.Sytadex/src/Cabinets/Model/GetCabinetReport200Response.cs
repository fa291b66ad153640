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
    /// GetCabinetReport200Response
    /// </summary>
    [DataContract(Name = "get_cabinet_report_200_response")]
    public class GetCabinetReport200Response : IValidatableObject
    {
        /// <summary>
        /// Paged wrapper whose Content is a single GeneratedFile rather than a list. The protected
        /// constructor leaves both properties null.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetCabinetReport200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetCabinetReport200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetCabinetReport200Response(GeneratedFile content, Page page)
        {
            // Both references are stored as given, with no null check despite the required
            // markers.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public GeneratedFile Content { get; set; }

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
            // Nothing is checked, and the nested Content and Page are not validated through this
            // method.
            yield break;
        }
    }
}
