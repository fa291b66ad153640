using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Input model for saving a position. It refers to classifier and department records by integer
    /// id instead of the nested objects that EmployeePosition carries. The ids are required
    /// members, so an unset id is written as 0.
    /// </summary>
    [DataContract(Name = "EmployeePositionSave")]
    public class EmployeePositionSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionSave" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeePositionSave() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionSave" /> class.
        /// </summary>
        /// <param name="positionFrmrId">ПО классификатора &quot;Должности \&quot;Номенклатура должностей медицинских работников и фармацевтических работников\&quot;&quot; (required).</param>
        /// <param name="specialityFrmrId">ПО классификатора &quot;Номенклатура специальностей специалистов со средним медицинским и фармацевтическим образованием&quot; (required).</param>
        /// <param name="specialityId">ИД записи с информацией о сотруднике из раздела Сотрудники (required).</param>
        /// <param name="assignmentId">Категория назначения из раздела &quot;Классификаторы\&quot;Категории назначения\&quot;&quot; (required).</param>
        /// <param name="departmentId">ИД записи с информацией о подразделении из раздела Организации (required).</param>
        /// <param name="begin">Дата начала действия записи (required).</param>
        /// <param name="end">Дата окончания действия записи (required).</param>
        /// <param name="rate">Ставка (required).</param>
        /// <param name="phone">Телефон (required).</param>
        /// <param name="email">Адрес электронной почты (required).</param>
        /// <param name="code">Код должности.</param>
        /// <param name="isDoctor">Признак \&quot;Является врачом\&quot; (required).</param>
        /// <param name="isPostNurse">Признак \&quot;Является постовой медсестрой\&quot; (required).</param>
        /// <param name="note">Примечание.</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        public EmployeePositionSave(int positionFrmrId, int specialityFrmrId, int specialityId, int assignmentId, int departmentId, DateOnly begin, DateOnly end, decimal? rate, string phone, string email, string code, bool isDoctor, bool isPostNurse, string note, DateTime? tsSync)
        {
            // The ids are stored unchecked, so a 0 or negative id reaches the caller unchanged.
            this.PositionFrmrId = positionFrmrId;
            this.SpecialityFrmrId = specialityFrmrId;
            this.SpecialityId = specialityId;
            this.AssignmentId = assignmentId;
            this.DepartmentId = departmentId;
            this.Begin = begin;
            this.End = end;
            this.IsDoctor = isDoctor;
            this.IsPostNurse = isPostNurse;
            // Rate, Phone, Email, Code, Note and TsSync are optional contract members and are left
            // out of the output when null.
            this.Rate = rate;
            this.Phone = phone;
            this.Email = email;
            this.Code = code;
            this.Note = note;
            this.TsSync = tsSync;
        }

        /// <summary>
        /// ПО классификатора &quot;Должности \&quot;Номенклатура должностей медицинских работников и фармацевтических работников\&quot;&quot;
        /// </summary>
        /// <value>ПО классификатора &quot;Должности \&quot;Номенклатура должностей медицинских работников и фармацевтических работников\&quot;&quot;</value>
        [DataMember(Name = "positionFrmrId", IsRequired = true, EmitDefaultValue = true)]
        public int PositionFrmrId { get; set; }

        /// <summary>
        /// ПО классификатора &quot;Номенклатура специальностей специалистов со средним медицинским и фармацевтическим образованием&quot;
        /// </summary>
        /// <value>ПО классификатора &quot;Номенклатура специальностей специалистов со средним медицинским и фармацевтическим образованием&quot;</value>
        [DataMember(Name = "specialityFrmrId", IsRequired = true, EmitDefaultValue = true)]
        public int SpecialityFrmrId { get; set; }

        /// <summary>
        /// ИД записи с информацией о сотруднике из раздела Сотрудники
        /// </summary>
        /// <value>ИД записи с информацией о сотруднике из раздела Сотрудники</value>
        [DataMember(Name = "specialityId", IsRequired = true, EmitDefaultValue = true)]
        public int SpecialityId { get; set; }

        /// <summary>
        /// Категория назначения из раздела &quot;Классификаторы\&quot;Категории назначения\&quot;&quot;
        /// </summary>
        /// <value>Категория назначения из раздела &quot;Классификаторы\&quot;Категории назначения\&quot;&quot;</value>
        [DataMember(Name = "assignmentId", IsRequired = true, EmitDefaultValue = true)]
        public int AssignmentId { get; set; }

        /// <summary>
        /// ИД записи с информацией о подразделении из раздела Организации
        /// </summary>
        /// <value>ИД записи с информацией о подразделении из раздела Организации</value>
        [DataMember(Name = "departmentId", IsRequired = true, EmitDefaultValue = true)]
        public int DepartmentId { get; set; }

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
        /// Код должности.
        /// </summary>
        /// <value>Код должности.</value>
        [DataMember(Name = "code", EmitDefaultValue = false)]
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
        [DataMember(Name = "isPostNurse", IsRequired = true, EmitDefaultValue = true)]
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
                // characters fail here and 10 fail below. Only the length is tested, not the
                // characters.
                yield return new ValidationResult("Invalid value for Phone, length must be less than 11.", new [] { "Phone" });
            }

            // Phone (string) minLength
            if (this.Phone != null && this.Phone.Length < 11)
            {
                // A null Phone skips both checks. An empty string fails here because its length is
                // 0.
                yield return new ValidationResult("Invalid value for Phone, length must be greater than 11.", new [] { "Phone" });
            }

            // A length cannot be both above and below 11, so at most one result is returned.
            yield break;
        }
    }

}
