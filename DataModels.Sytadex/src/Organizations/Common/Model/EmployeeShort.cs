using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.Organizations.Common.Model
{
    /// <summary>
    /// EmployeeShort
    /// </summary>
    [DataContract(Name = "EmployeeShort")]
    public class EmployeeShort : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeShort" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected EmployeeShort() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeShort" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="fullName">fullName (required).</param>
        /// <param name="oid">oid.</param>
        /// <param name="birthDate">birthDate (required).</param>
        /// <param name="snils">snils.</param>
        public EmployeeShort(int id, Guid guid, string fullName, string oid, string snils, DateOnly birthDate)
        {
            // The constructor takes snils before birthDate, so positional callers must pass them
            // in that order. Oid and Snils may be null and are then left out of DataContract
            // output, while BirthDate is always written.
            Id = id;
            Guid = guid;
            FullName = fullName;
            BirthDate = birthDate;
            Oid = oid;
            Snils = snils;
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>Идентификатор</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Глобал идентификатор
        /// </summary>
        /// <value>Глобал идентификатор</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// ФИО сотрудника
        /// </summary>
        /// <value>ФИО сотрудника</value>
        [DataMember(Name = "fullName", IsRequired = true, EmitDefaultValue = true)]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or Sets Oid
        /// </summary>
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
        [DataMember(Name = "birthDate", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly BirthDate { get; set; }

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
                // This max-length check and the min-length check below together require exactly 11
                // characters whenever Snils is set, and null skips both. Length counts UTF-16
                // chars, so "123-456-789 01", at 14 characters, fails here.
                yield return new ValidationResult("Invalid value for Snils, length must be less than 11.", new [] { "Snils" });
            }

            // Snils (string) minLength
            if (this.Snils != null && this.Snils.Length < 11)
            {
                // A 10-character value fails here only. The two length rules exclude each other,
                // so at most one result is returned for any input.
                yield return new ValidationResult("Invalid value for Snils, length must be greater than 11.", new [] { "Snils" });
            }

            // Only Snils is checked. Id, FullName and BirthDate are not validated here.
            yield break;
        }
    }
}
