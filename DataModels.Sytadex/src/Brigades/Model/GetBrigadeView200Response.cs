using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace DataModels.Sytadex.Brigades.Model {
    /// <summary>
    /// Represents BrigadeView list
    /// </summary>
    [DataContract(Name = "get_brigade_view_200_response")]
    public class GetBrigadeView200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetBrigadeView200Response" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="page">page (required).</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected GetBrigadeView200Response() { }
        /// <summary>
        /// Every parameter has a default, so a bare call leaves Content and Page null even though
        /// both are marked IsRequired. Nothing in this type rejects that.
        /// </summary>
        public GetBrigadeView200Response(List<BrigadeView> content = default(List<BrigadeView>), DataModels.Sytadex.Common.Model.Page page = default(DataModels.Sytadex.Common.Model.Page))
        {
            // Keeps the caller's list itself, not a copy, so later changes to that list show in
            // this response.
            Content = content;
            Page = page;
        }
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<BrigadeView> Content { get; set; }
        
        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.Page Page { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so any instance passes validation. IsRequired is read only by
            // serializers that honor DataMember.
            yield break;
        }
    }

}
