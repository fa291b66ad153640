using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Модель для просмотра должности
    /// </summary>
    [DataContract(Name = "EmployeePosition")]
    public class EmployeePosition : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePosition" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeePosition() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePosition" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи (required).</param>
        /// <param name="guid">GUID записи (required).</param>
        /// <param name="employee">employee (required).</param>
        /// <param name="positionFrmr">positionFrmr (required).</param>
        /// <param name="specialityFrmr">specialityFrmr (required).</param>
        /// <param name="speciality">speciality (required).</param>
        /// <param name="assignment">assignment (required).</param>
        /// <param name="organization">organization (required).</param>
        /// <param name="subdivision">subdivision (required).</param>
        /// <param name="department">department (required).</param>
        /// <param name="begin">Дата начала действия записи (required).</param>
        /// <param name="end">Дата окончания действия записи (required).</param>
        /// <param name="rate">Ставка.</param>
        /// <param name="phone">Телефон.</param>
        /// <param name="email">Адрес электронной почты.</param>
        /// <param name="code">Код.</param>
        /// <param name="isDoctor">Признак \&quot;Является врачом\&quot; (required).</param>
        /// <param name="isPostNurse">Признак \&quot;Является постовой медсестрой\&quot; (required).</param>
        /// <param name="note">Примечание.</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        public EmployeePosition(int id, Guid guid, DataModels.Sytadex.Organizations.Common.Model.EmployeeShort employee, DataModels.Sytadex.Common.Model.BaseGuidNameCode positionFrmr, DataModels.Sytadex.Common.Model.BaseGuidNameCode specialityFrmr, DataModels.Sytadex.Common.Model.BaseGuidNameCode speciality, DataModels.Sytadex.Common.Model.BaseGuidNameCode assignment, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort organization, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort subdivision, DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort department, DateOnly begin, DateOnly end, decimal? rate, string phone, string email, string code, bool isDoctor, bool isPostNurse, string note, DateTime? tsSync)
        {
            // Every argument is stored as passed. Nothing here requires End to fall after Begin or
            // checks the nested references for null.
            this.Id = id;
            this.Guid = guid;
            this.Employee = employee;
            this.PositionFrmr = positionFrmr;
            this.SpecialityFrmr = specialityFrmr;
            this.Speciality = speciality;
            this.Assignment = assignment;
            this.Organization = organization;
            this.Subdivision = subdivision;
            this.Department = department;
            this.Begin = begin;
            this.End = end;
            // Code is a required contract member in this model, so it is written even when null.
            // In EmployeePositionSave the same field is optional.
            this.Code = code;
            this.IsDoctor = isDoctor;
            // The contract key for this flag is "IsPostNurse" with a capital I, while
            // EmployeePositionSave uses "isPostNurse". Clients reading both models see each
            // spelling.
            this.IsPostNurse = isPostNurse;
            // Rate, Phone, Email, Note and TsSync are optional and are left out of the output when
            // null.
            this.Rate = rate;
            this.Phone = phone;
            this.Email = email;
            this.Note = note;
            this.TsSync = tsSync;
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        /// <value>Идентификатор записи</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// GUID записи
        /// </summary>
        /// <value>GUID записи</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Employee
        /// </summary>
        [DataMember(Name = "employee", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Organizations.Common.Model.EmployeeShort Employee { get; set; }

        /// <summary>
        /// Gets or Sets PositionFrmr
        /// </summary>
        [DataMember(Name = "positionFrmr", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode PositionFrmr { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityFrmr
        /// </summary>
        [DataMember(Name = "specialityFrmr", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode SpecialityFrmr { get; set; }

        /// <summary>
        /// Gets or Sets Speciality
        /// </summary>
        [DataMember(Name = "speciality", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Speciality { get; set; }

        /// <summary>
        /// Gets or Sets Assignment
        /// </summary>
        [DataMember(Name = "assignment", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Assignment { get; set; }

        /// <summary>
        /// Gets or Sets Organization
        /// </summary>
        [DataMember(Name = "organization", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Organization { get; set; }

        /// <summary>
        /// Gets or Sets Subdivision
        /// </summary>
        [DataMember(Name = "subdivision", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Subdivision { get; set; }

        /// <summary>
        /// Gets or Sets Department
        /// </summary>
        [DataMember(Name = "department", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Organizations.Common.Model.OrganizationUnitShort Department { get; set; }

        /// <summary>
        /// Дата начала действия записи
        /// </summary>
        /// <value>Дата начала действия записи</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Дата окончания действия записи
        /// </summary>
        /// <value>Дата окончания действия записи</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Ставка
        /// </summary>
        /// <value>Ставка</value>
        [DataMember(Name = "rate", EmitDefaultValue = false)]
        public decimal? Rate { get; set; }

        /// <summary>
        /// Телефон
        /// </summary>
        /// <value>Телефон</value>
        [DataMember(Name = "phone", EmitDefaultValue = false)]
        public string Phone { get; set; }

        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        /// <value>Адрес электронной почты</value>
        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        /// <value>Код</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Признак \&quot;Является врачом\&quot;
        /// </summary>
        /// <value>Признак \&quot;Является врачом\&quot;</value>
        [DataMember(Name = "isDoctor", IsRequired = true, EmitDefaultValue = true)]
        public bool IsDoctor { get; set; }

        /// <summary>
        /// Признак \&quot;Является постовой медсестрой\&quot;
        /// </summary>
        /// <value>Признак \&quot;Является постовой медсестрой\&quot;</value>
        [DataMember(Name = "IsPostNurse", IsRequired = true, EmitDefaultValue = true)]
        public bool IsPostNurse { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        /// <value>Примечание</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// Время последней синхронизации записи с ФРМР
        /// </summary>
        /// <value>Время последней синхронизации записи с ФРМР</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Phone (string) maxLength
            if (this.Phone != null && this.Phone.Length > 11)
            {
                // Paired with the next check, only a Phone of exactly 11 characters passes: 12
                // characters fail here and 10 fail below. The characters themselves are not
                // checked, so digits and punctuation count alike.
                yield return new ValidationResult("Invalid value for Phone, length must be less than 11.", new [] { "Phone" });
            }

            // Phone (string) minLength
            if (this.Phone != null && this.Phone.Length < 11)
            {
                // A null Phone skips both checks and is valid. An empty string fails here with
                // length 0.
                yield return new ValidationResult("Invalid value for Phone, length must be greater than 11.", new [] { "Phone" });
            }

            // At most one result is produced per call.
            yield break;
        }
    }

}
