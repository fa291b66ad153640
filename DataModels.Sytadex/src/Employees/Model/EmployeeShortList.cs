using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Список моделей для просмотра с минимальным набором информации
    /// </summary>
    [DataContract(Name = "EmployeeShortList")]
    public class EmployeeShortList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeShortList" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="page">page.</param>
        public EmployeeShortList(List<DataModels.Sytadex.Organizations.Common.Model.EmployeeShort> content, DataModels.Sytadex.Common.Model.Page page)
        {
            // This type has no parameterless constructor, so System.Text.Json builds it through
            // this one, matching "content" and "page" to the parameters by name. Unlike the other
            // list models, both members are optional and are left out when null.
            this.Content = content;
            this.Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public List<DataModels.Sytadex.Organizations.Common.Model.EmployeeShort> Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", EmitDefaultValue = false)]
        public DataModels.Sytadex.Common.Model.Page Page { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is checked, so validation yields nothing.
            yield break;
        }
    }

}
