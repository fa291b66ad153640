using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Employees.Model
{
    /// <summary>
    /// Body for creating or updating a certificate. The two lookups travel as integer ids, which
    /// Validate requires to be 1 or more.
    /// </summary>
    [DataContract(Name = "CertificateSave")]
    public class CertificateSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateSave" /> class.
        /// </summary>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="dtExam">dtExam (required).</param>
        /// <param name="series">series (required).</param>
        /// <param name="number">number (required).</param>
        /// <param name="educationalOrgId">educationalOrgId (required).</param>
        /// <param name="specialityId">specialityId (required).</param>
        [JsonConstructor]
        protected CertificateSave() { }
        /// <summary>
        /// Named arguments are the safe way to call this. begin, end and dtExam are adjacent
        /// DateOnly values and the two ids are adjacent ints, so swapping them still compiles.
        /// </summary>
        public CertificateSave(DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly dtExam = default(DateOnly), string series = default(string), string number = default(string), int educationalOrgId = default(int), int specialityId = default(int))
        {
            this.Begin = begin;
            this.End = end;
            this.DtExam = dtExam;
            this.Series = series;
            this.Number = number;
            this.EducationalOrgId = educationalOrgId;
            this.SpecialityId = specialityId;
        }

        /// <summary>
        /// Gets or Sets Begin
        /// </summary>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Gets or Sets End
        /// </summary>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Gets or Sets DtExam
        /// </summary>
        [DataMember(Name = "dtExam", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtExam { get; set; }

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
        /// Gets or Sets EducationalOrgId
        /// </summary>
        [DataMember(Name = "educationalOrgId", IsRequired = true, EmitDefaultValue = true)]
        public int EducationalOrgId { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityId
        /// </summary>
        [DataMember(Name = "specialityId", IsRequired = true, EmitDefaultValue = true)]
        public int SpecialityId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // EducationalOrgId (int) minimum
            if (EducationalOrgId < (int)1)
            {
                // Failing this check does not stop the method; the SpecialityId check still runs.
                // Both ids at 0 give two results, EducationalOrgId first.
                yield return new ValidationResult("Invalid value for EducationalOrgId, must be a value greater than or equal to 1.", new[] { "EducationalOrgId" });
            }

            // SpecialityId (int) minimum
            if (SpecialityId < (int)1)
            {
                yield return new ValidationResult("Invalid value for SpecialityId, must be a value greater than or equal to 1.", new[] { "SpecialityId" });
            }

            // Returns at most two results; none come from the dates, series or number.
            yield break;
        }
    }
}
