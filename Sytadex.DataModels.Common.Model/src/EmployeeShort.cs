#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Employee reference where id, GUID, full name and birth date are required, and oid and snils
    /// are optional. Optional members are left out of the output when null.
    /// </summary>
    [DataContract(Name = "EmployeeShort")]
    public class EmployeeShort : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets FullName
        /// </summary>
        [DataMember(Name = "fullName", IsRequired = true, EmitDefaultValue = true)]
        public string FullName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets Oid
        /// </summary>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string? Oid { get; set; }

        /// <summary>
        /// STRING(11) - 11 цифр с разделителями между группами (тире, пробел)
        /// </summary>
        /// <value>STRING(11) - 11 цифр с разделителями между группами (тире, пробел)</value>
        [DataMember(Name = "snils", EmitDefaultValue = false)]
        public string? Snils { get; set; }

        /// <summary>
        /// Gets or Sets BirthDate
        /// </summary>
        [DataMember(Name = "birthDate", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly BirthDate { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Snils (string) maxLength
            if (this.Snils != null && this.Snils.Length > 11)
            {
                // Together with the next check, a non-null Snils passes only when its length is
                // exactly 11. Only the count is tested, not which characters appear. Null skips
                // both checks.
                yield return new ValidationResult("Invalid value for Snils, length must be less than 11.", new[] { "Snils" });
            }

            // Snils (string) minLength
            if (this.Snils != null && this.Snils.Length < 11)
            {
                // Too short a value yields only this result and too long a value only the previous
                // one, so the two never fire together.
                yield return new ValidationResult("Invalid value for Snils, length must be greater than 11.", new[] { "Snils" });
            }

            yield break;
        }
    }
}
