using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Brigades.Model
{
    /// <summary>
    /// GetBrigadeBrigadeIdBrigadeMemberView200Response
    /// </summary>
    [DataContract(Name = "get_brigade_brigadeId_brigade_member_view_200_response")]
    public class GetBrigadeBrigadeIdBrigadeMemberView200Response : IValidatableObject
    {
        /// <summary>
        /// A page of BrigadeMemberView rows with its Page metadata. The protected constructor
        /// leaves Content and Page null.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetBrigadeBrigadeIdBrigadeMemberView200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetBrigadeBrigadeIdBrigadeMemberView200Response" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public GetBrigadeBrigadeIdBrigadeMemberView200Response(List<BrigadeMemberView> content, Page page)
        {
            // The caller's list is stored by reference, so later changes to it appear in Content.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<BrigadeMemberView> Content { get; set; }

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
            // Always yields nothing, so a null or empty Content passes, and the members are not
            // validated through this method.
            yield break;
        }
    }
}
