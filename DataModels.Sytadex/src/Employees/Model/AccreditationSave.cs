using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Employees.Model
{
    /// <summary>
    /// Body for creating or updating an accreditation. The two reference fields are sent as integer
    /// ids, and each must be 1 or more.
    /// </summary>
    [DataContract(Name = "AccreditationSave")]
    public class AccreditationSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccreditationSave" /> class.
        /// </summary>
        /// <param name="dtIssue">dtIssue (required).</param>
        /// <param name="dtExpire">dtExpire (required).</param>
        /// <param name="series">series (required).</param>
        /// <param name="number">number (required).</param>
        /// <param name="registrationNumber">registrationNumber (required).</param>
        /// <param name="specialityFrmrId">specialityFrmrId (required).</param>
        /// <param name="positionFrmrId">positionFrmrId (required).</param>
        [JsonConstructor]
        protected AccreditationSave() { }
        /// <summary>
        /// Both ids default to 0, so an instance built without them fails both checks in Validate.
        /// </summary>
        public AccreditationSave(DateOnly dtIssue = default(DateOnly), DateOnly dtExpire = default(DateOnly), string series = default(string), string number = default(string), string registrationNumber = default(string), int specialityFrmrId = default(int), int positionFrmrId = default(int))
        {
            this.DtIssue = dtIssue;
            this.DtExpire = dtExpire;
            this.Series = series;
            this.Number = number;
            this.RegistrationNumber = registrationNumber;
            this.SpecialityFrmrId = specialityFrmrId;
            this.PositionFrmrId = positionFrmrId;
        }

        /// <summary>
        /// Gets or Sets DtIssue
        /// </summary>
        [DataMember(Name = "dtIssue", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtIssue { get; set; }

        /// <summary>
        /// Gets or Sets DtExpire
        /// </summary>
        [DataMember(Name = "dtExpire", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtExpire { get; set; }

        /// <summary>
        /// Gets or Sets Series
        /// </summary>
        [DataMember(Name = "series", IsRequired = true, EmitDefaultValue = true)]
        public string Series { get; set; }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name = "number", IsRequired = true, EmitDefaultValue = true)]
        public string Number { get; set; }

        /// <summary>
        /// Gets or Sets RegistrationNumber
        /// </summary>
        [DataMember(Name = "registrationNumber", IsRequired = true, EmitDefaultValue = true)]
        public string RegistrationNumber { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityFrmrId
        /// </summary>
        [DataMember(Name = "specialityFrmrId", IsRequired = true, EmitDefaultValue = true)]
        public int SpecialityFrmrId { get; set; }

        /// <summary>
        /// Gets or Sets PositionFrmrId
        /// </summary>
        [DataMember(Name = "positionFrmrId", IsRequired = true, EmitDefaultValue = true)]
        public int PositionFrmrId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // SpecialityFrmrId (int) minimum
            if (SpecialityFrmrId < (int)1)
            {
                // The checks are independent. With SpecialityFrmrId 0 and PositionFrmrId 0 the
                // sequence holds two results, this one first.
                yield return new ValidationResult("Invalid value for SpecialityFrmrId, must be a value greater than or equal to 1.", new[] { "SpecialityFrmrId" });
            }

            // PositionFrmrId (int) minimum
            if (PositionFrmrId < (int)1)
            {
                // Reached even when the speciality check has failed, so every bad id is reported
                // in one pass.
                yield return new ValidationResult("Invalid value for PositionFrmrId, must be a value greater than or equal to 1.", new[] { "PositionFrmrId" });
            }

            // At most two results; the dates and strings are not checked.
            yield break;
        }
    }
}
