using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Список моделей для просмотра паспортных данных сотрудника
    /// </summary>
    [DataContract(Name = "DocumentViewList")]
    public class DocumentViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentViewList" /> class.
        /// </summary>
        [JsonConstructor]
        protected DocumentViewList() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentViewList" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public DocumentViewList(List<Document> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // Holds one page of Document items together with its Page descriptor. Both are
            // required members, so a null Content or Page is written out as null rather than
            // omitted.
            this.Content = content;
            this.Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<Document> Content { get; set; }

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
            // No rules apply to this model, so validation always yields an empty sequence.
            yield break;
        }
    }

}
