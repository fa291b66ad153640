using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Модель для просмотра сотрудника
    /// </summary>
    [DataContract(Name = "EmployeeView")]
    public class EmployeeView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeView" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeeView() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeView" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи (required).</param>
        /// <param name="guid">GUID записи (required).</param>
        /// <param name="code">Код (required).</param>
        /// <param name="fullName">Имя (required).</param>
        /// <param name="departmentName">Подразделение (required).</param>
        /// <param name="subdivisionName">Вышестоящее Подразделение (required).</param>
        /// <param name="positionName">Должность (required).</param>
        /// <param name="specialityName">Специальность (required).</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        /// <param name="end">Дата окончания действия записи (required).</param>
        /// <param name="isActive">Признак активности записи (required).</param>
        public EmployeeView(int id, Guid guid, string code, string fullName, string departmentName, string subdivisionName, string positionName, string specialityName, DateTime? tsSync, DateOnly end, bool isActive)
        {
            // Row model for an employee list, with names given as preformatted strings. TsSync is
            // the only optional member and is left out when null.
            this.Id = id;
            this.Guid = guid;
            this.Code = code;
            this.FullName = fullName;
            this.DepartmentName = departmentName;
            this.SubdivisionName = subdivisionName;
            this.PositionName = positionName;
            this.SpecialityName = specialityName;
            // End and IsActive are set independently, and neither is derived from the other here.
            // End is a required DateOnly, so an unset value is written as 0001-01-01 rather than
            // omitted.
            this.End = end;
            this.IsActive = isActive;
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
        /// Код
        /// </summary>
        /// <value>Код</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        /// <value>Имя</value>
        [DataMember(Name = "fullName", IsRequired = true, EmitDefaultValue = true)]
        public string FullName { get; set; }

        /// <summary>
        /// Подразделение
        /// </summary>
        /// <value>Подразделение</value>
        [DataMember(Name = "departmentName", IsRequired = true, EmitDefaultValue = true)]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Вышестоящее Подразделение
        /// </summary>
        /// <value>Вышестоящее Подразделение</value>
        [DataMember(Name = "subdivisionName", IsRequired = true, EmitDefaultValue = true)]
        public string SubdivisionName { get; set; }

        /// <summary>
        /// Должность
        /// </summary>
        /// <value>Должность</value>
        [DataMember(Name = "positionName", IsRequired = true, EmitDefaultValue = true)]
        public string PositionName { get; set; }

        /// <summary>
        /// Специальность
        /// </summary>
        /// <value>Специальность</value>
        [DataMember(Name = "specialityName", IsRequired = true, EmitDefaultValue = true)]
        public string SpecialityName { get; set; }

        /// <summary>
        /// Время последней синхронизации записи с ФРМР
        /// </summary>
        /// <value>Время последней синхронизации записи с ФРМР</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

        /// <summary>
        /// Дата окончания действия записи
        /// </summary>
        /// <value>Дата окончания действия записи</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Признак активности записи
        /// </summary>
        /// <value>Признак активности записи</value>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This view has no rules, so validation always yields an empty sequence.
            yield break;
        }
    }

}
