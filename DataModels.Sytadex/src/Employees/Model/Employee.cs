using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Модель для просмотра работника
    /// </summary>
    [DataContract(Name = "Employee")]
    public class Employee : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Employee" /> class.
        /// </summary>
        [JsonConstructor]
        protected Employee() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Employee" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи (required).</param>
        /// <param name="guid">GUID записи (required).</param>
        /// <param name="lastName">Фамилия (required).</param>
        /// <param name="firstName">Имя (required).</param>
        /// <param name="middleName">Отчество.</param>
        /// <param name="oid">ID работника во ФРМР.</param>
        /// <param name="snils">СНИЛС.</param>
        /// <param name="birthDate">Дата рождения.</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        /// <param name="rate">Ставка.</param>
        /// <param name="gender">gender.</param>
        public Employee(int id, Guid guid, string lastName, string firstName, string middleName, string oid, string snils, DateOnly? birthDate, DateTime? tsSync, decimal? rate, DataModels.Sytadex.Common.Model.BaseGuidName gender)
        {
            // Snils is the only field that Validate checks. The constructor stores it unchecked,
            // so a wrong length is reported only when validation runs, never here.
            this.Id = id;
            this.Guid = guid;
            this.LastName = lastName;
            this.FirstName = firstName;
            this.MiddleName = middleName;
            this.Oid = oid;
            this.Snils = snils;
            this.BirthDate = birthDate;
            this.TsSync = tsSync;
            this.Rate = rate;
            this.Gender = gender;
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
        /// ID работника во ФРМР
        /// </summary>
        /// <value>ID работника во ФРМР</value>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string Oid { get; set; }

        /// <summary>
        /// СНИЛС
        /// </summary>
        /// <value>СНИЛС</value>
        [DataMember(Name = "snils", EmitDefaultValue = false)]
        public string Snils { get; set; }

        /// <summary>
        /// Дата рождения
        /// </summary>
        /// <value>Дата рождения</value>
        [DataMember(Name = "birthDate", EmitDefaultValue = false)]
        public DateOnly? BirthDate { get; set; }

        /// <summary>
        /// Время последней синхронизации записи с ФРМР
        /// </summary>
        /// <value>Время последней синхронизации записи с ФРМР</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

        /// <summary>
        /// Ставка
        /// </summary>
        /// <value>Ставка</value>
        [DataMember(Name = "rate", EmitDefaultValue = false)]
        public decimal? Rate { get; set; }

        /// <summary>
        /// Gets or Sets Gender
        /// </summary>
        [DataMember(Name = "gender", EmitDefaultValue = false)]
        public DataModels.Sytadex.Common.Model.BaseGuidName Gender { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Snils (string) maxLength
            if (this.Snils != null && this.Snils.Length > 11)
            {
                // Together with the next check, this lets through only a Snils of exactly 11
                // characters. A 12-character value fails here, a 10-character value fails below,
                // and an 11-character value passes both. Only the length is tested, not which
                // characters are used.
                yield return new ValidationResult("Invalid value for Snils, length must be less than 11.", new [] { "Snils" });
            }

            // Snils (string) minLength
            if (this.Snils != null && this.Snils.Length < 11)
            {
                // A null Snils skips both checks and counts as valid. An empty string has length 0
                // and fails here.
                yield return new ValidationResult("Invalid value for Snils, length must be greater than 11.", new [] { "Snils" });
            }

            // At most one result comes back, since a length cannot be both above and below 11.
            yield break;
        }
    }

}
