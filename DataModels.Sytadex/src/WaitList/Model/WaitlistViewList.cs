using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// WaitlistViewList
    /// </summary>
    [DataContract(Name = "WaitlistViewList")]
    public class WaitlistViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistViewList" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WaitlistViewList() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistViewList" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public WaitlistViewList(List<WaitlistView> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // The caller's list is stored, not copied, and a null list or page is accepted.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<WaitlistView> Content { get; set; }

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
            // No rules are enforced here. The WaitlistView items are not validated through this
            // type, so their time-string checks run only when each item is validated itself.
            yield break;
        }
    }
}
