using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// ResultViewList
    /// </summary>
    [DataContract(Name = "ResultViewList")]
    public class ResultViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultViewList" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResultViewList() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultViewList" /> class.
        /// </summary>
        /// <param name="content">Content (required).</param>
        /// <param name="page">page (required).</param>
        public ResultViewList(List<ResultView> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // The caller's list is stored, not copied, so later changes to it show through
            // Content. A null list or page is accepted here without complaint.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Content
        /// </summary>
        /// <value>Content</value>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<ResultView> Content { get; set; }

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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Neither Page nor the items in Content are validated from here. Each ResultView has
            // its own Validate, and this type never calls it.
            yield break;
        }
    }
}
