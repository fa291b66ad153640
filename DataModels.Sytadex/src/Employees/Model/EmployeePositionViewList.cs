using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Список моделей для просмотра должности
    /// </summary>
    [DataContract(Name = "EmployeePositionViewList")]
    public class EmployeePositionViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionViewList" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeePositionViewList() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionViewList" /> class.
        /// </summary>
        /// <param name="content">content (required).</param>
        /// <param name="page">page (required).</param>
        public EmployeePositionViewList(List<EmployeePositionView> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // Holds one page of EmployeePositionView items plus its Page descriptor. Both members
            // are required, so null values are written out, not omitted.
            this.Content = content;
            this.Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<EmployeePositionView> Content { get; set; }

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
            // No rules apply, so the result is always empty.
            yield break;
        }
    }

}
