using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Input model for saving an employee. Only LastName and FirstName are required members; all
    /// others, including GenderId, are left out when null.
    /// </summary>
    [DataContract(Name = "EmployeeSave")]
    public class EmployeeSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeSave" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeeSave() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeSave" /> class.
        /// </summary>
        /// <param name="lastName">Фамилия (required).</param>
        /// <param name="firstName">Имя (required).</param>
        /// <param name="middleName">Отчество.</param>
        /// <param name="oid">ID сотрудника во ФРМР.</param>
        /// <param name="snils">СНИЛС.</param>
        /// <param name="birthDate">Дата рождения в формате ГГГГ-ММ-ДД ISO-8601.</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        /// <param name="genderId">genderId.</param>
        public EmployeeSave(string lastName, string firstName, string middleName, string oid, string snils, string birthDate, DateTime? tsSync, int? genderId)
        {
            this.LastName = lastName;
            this.FirstName = firstName;
            this.MiddleName = middleName;
            this.Oid = oid;
            this.Snils = snils;
            // BirthDate is kept as the text supplied, unlike Employee.BirthDate, which is a
            // DateOnly. Nothing here parses or checks the ISO-8601 format.
            this.BirthDate = birthDate;
            this.TsSync = tsSync;
            this.GenderId = genderId;
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        /// <value>Фамилия</value>
        [DataMember(Name = "lastName", IsRequired = true, EmitDefaultValue = true)]
        public string LastName { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        /// <value>Имя</value>
        [DataMember(Name = "firstName", IsRequired = true, EmitDefaultValue = true)]
        public string FirstName { get; set; }

        /// <summary>
        /// Отчество
        /// </summary>
        /// <value>Отчество</value>
        [DataMember(Name = "middleName", EmitDefaultValue = false)]
        public string MiddleName { get; set; }

        /// <summary>
        /// ID сотрудника во ФРМР
        /// </summary>
        /// <value>ID сотрудника во ФРМР</value>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string Oid { get; set; }

        /// <summary>
        /// СНИЛС
        /// </summary>
        /// <value>СНИЛС</value>
        [DataMember(Name = "snils", EmitDefaultValue = false)]
        public string Snils { get; set; }

        /// <summary>
        /// Дата рождения в формате ГГГГ-ММ-ДД ISO-8601
        /// </summary>
        /// <value>Дата рождения в формате ГГГГ-ММ-ДД ISO-8601</value>
        [DataMember(Name = "birthDate", EmitDefaultValue = false)]
        public string BirthDate { get; set; }

        /// <summary>
        /// Время последней синхронизации записи с ФРМР
        /// </summary>
        /// <value>Время последней синхронизации записи с ФРМР</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

        /// <summary>
        /// Gets or Sets GenderId
        /// </summary>
        [DataMember(Name = "genderId", EmitDefaultValue = false)]
        public int? GenderId { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This model has no Snils length rule of its own, so a Snils of any length passes this
            // method.
            yield break;
        }
    }

}
