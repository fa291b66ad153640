using DataModels.Sytadex.Common.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Employees.Model
{
    /// <summary>
    /// Staff certificate as returned by the service, with speciality and educationalOrg as
    /// BaseGuidNameCode objects. CertificateSave sends these as specialityId and educationalOrgId
    /// instead.
    /// </summary>
    [DataContract(Name = "Certificate")]
    public class Certificate : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Certificate" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="series">series (required).</param>
        /// <param name="number">number (required).</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="dtExam">dtExam (required).</param>
        /// <param name="speciality">speciality (required).</param>
        /// <param name="educationalOrg">educationalOrg (required).</param>
        /// <param name="isActive">isActive (required).</param>
        [JsonConstructor]
        protected Certificate() { }
        /// <summary>
        /// Parameter order here differs from CertificateSave: series and number come before the
        /// dates. Positional calls therefore cannot be copied between the two types.
        /// </summary>
        public Certificate(int id = default(int), Guid guid = default(Guid), string series = default(string), string number = default(string), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly dtExam = default(DateOnly), BaseGuidNameCode speciality = default(BaseGuidNameCode), BaseGuidNameCode educationalOrg = default(BaseGuidNameCode), bool isActive = default(bool))
        {
            this.Id = id;
            this.Guid = guid;
            this.Series = series;
            this.Number = number;
            this.Begin = begin;
            this.End = end;
            this.DtExam = dtExam;
            // Reference members are kept as given, including null.
            this.Speciality = speciality;
            this.EducationalOrg = educationalOrg;
            this.IsActive = isActive;
        }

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
        /// Gets or Sets Speciality
        /// </summary>
        [DataMember(Name = "speciality", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode Speciality { get; set; }

        /// <summary>
        /// Gets or Sets EducationalOrg
        /// </summary>
        [DataMember(Name = "educationalOrg", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode EducationalOrg { get; set; }

        /// <summary>
        /// Gets or Sets IsActive
        /// </summary>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Id (int) minimum
            if (Id < (int)1)
            {
                // Same rule as Accreditation: an Id below 1 gives one result for "Id", so 0 fails
                // and 1 passes. A default-constructed instance always fails.
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 1.", new[] { "Id" });
            }

            // Only Id is checked.
            yield break;
        }
    }
}
