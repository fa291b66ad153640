using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// WaitlistPatientViewList
    /// </summary>
    [DataContract(Name = "WaitlistPatientViewList")]
    public class WaitlistPatientViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistPatientViewList" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WaitlistPatientViewList() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistPatientViewList" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public WaitlistPatientViewList(List<WaitlistPatientView> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // Both references are stored as passed. The list is not copied, and either argument
            // may be null.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<WaitlistPatientView> Content { get; set; }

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
            // No rules are enforced here. The WaitlistPatientView items and Page are not validated
            // through this type, so each item's Id and time checks run only when that item is
            // validated by itself.
            yield break;
        }
    }
}
