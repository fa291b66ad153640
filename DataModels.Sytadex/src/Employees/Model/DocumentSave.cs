using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Input model for saving one employee document. TypeId, Number, both dates and
    /// IssueOrganization are required members and are written even when null or default. Series and
    /// IssieDepartmentCode are optional and left out of the output when null.
    /// </summary>
    [DataContract(Name = "DocumentSave")]
    public class DocumentSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSave" /> class.
        /// </summary>
        [JsonConstructor]
        protected DocumentSave() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSave" /> class.
        /// </summary>
        /// <param name="typeId">Код типа документа (required).</param>
        /// <param name="series">Серия документа.</param>
        /// <param name="number">Номер документа (required).</param>
        /// <param name="dtIssue">Дата выдачи документа. (required).</param>
        /// <param name="dtExpire">Дата окончания действия документа. (required).</param>
        /// <param name="issueOrganization">Наименование органа, выдавшего документ (required).</param>
        /// <param name="issieDepartmentCode">Код подразделения, выдавшего документ.</param>
        public DocumentSave(string typeId, string series, string number, DateOnly dtIssue, DateOnly dtExpire, string issueOrganization, string issieDepartmentCode)
        {
            // Values are stored as passed, with no null or range checks. Through the parameterless
            // constructor, both dates keep DateOnly's default of 0001-01-01, and that date is
            // still written because EmitDefaultValue is true.
            this.TypeId = typeId;
            this.Number = number;
            this.DtIssue = dtIssue;
            this.DtExpire = dtExpire;
            this.IssueOrganization = issueOrganization;
            this.Series = series;
            this.IssieDepartmentCode = issieDepartmentCode;
        }

        /// <summary>
        /// Код типа документа
        /// </summary>
        /// <value>Код типа документа</value>
        [DataMember(Name = "typeId", IsRequired = true, EmitDefaultValue = true)]
        public string TypeId { get; set; }

        /// <summary>
        /// Серия документа
        /// </summary>
        /// <value>Серия документа</value>
        [DataMember(Name = "series", EmitDefaultValue = false)]
        public string Series { get; set; }

        /// <summary>
        /// Номер документа
        /// </summary>
        /// <value>Номер документа</value>
        [DataMember(Name = "number", IsRequired = true, EmitDefaultValue = true)]
        public string Number { get; set; }

        /// <summary>
        /// Дата выдачи документа.
        /// </summary>
        /// <value>Дата выдачи документа.</value>
        [DataMember(Name = "dtIssue", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtIssue { get; set; }

        /// <summary>
        /// Дата окончания действия документа.
        /// </summary>
        /// <value>Дата окончания действия документа.</value>
        [DataMember(Name = "dtExpire", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtExpire { get; set; }

        /// <summary>
        /// Наименование органа, выдавшего документ
        /// </summary>
        /// <value>Наименование органа, выдавшего документ</value>
        [DataMember(Name = "issueOrganization", IsRequired = true, EmitDefaultValue = true)]
        public string IssueOrganization { get; set; }

        /// <summary>
        /// Код подразделения, выдавшего документ
        /// </summary>
        /// <value>Код подразделения, выдавшего документ</value>
        [DataMember(Name = "issieDepartmentCode", EmitDefaultValue = false)]
        public string IssieDepartmentCode { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so Validator accepts any instance. IsRequired on the data members
            // is enforced by DataContractSerializer only when it reads input, not by this method.
            yield break;
        }
    }

}
