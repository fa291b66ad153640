using DataModels.Sytadex.Common.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Employees.Model
{
    /// <summary>
    /// Staff accreditation as returned by the service. specialityFrmr and positionFrmr arrive as
    /// BaseGuidNameCode objects, while AccreditationSave sends only their integer ids.
    /// </summary>
    [DataContract(Name = "Accreditation")]
    public class Accreditation : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Accreditation" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="dtIssue">dtIssue (required).</param>
        /// <param name="dtExpire">dtExpire (required).</param>
        /// <param name="series">series (required).</param>
        /// <param name="number">number (required).</param>
        /// <param name="registrationNumber">registrationNumber (required).</param>
        /// <param name="specialityFrmr">specialityFrmr (required).</param>
        /// <param name="positionFrmr">positionFrmr (required).</param>
        /// <param name="isActive">isActive (required).</param>
        [JsonConstructor]
        protected Accreditation() { }
        /// <summary>
        /// A default-constructed instance has Id 0, so it always fails Validate. Pass a real id
        /// when building one by hand.
        /// </summary>
        public Accreditation(int id = default(int), Guid guid = default(Guid), DateOnly dtIssue = default(DateOnly), DateOnly dtExpire = default(DateOnly), string series = default(string), string number = default(string), string registrationNumber = default(string), BaseGuidNameCode specialityFrmr = default(BaseGuidNameCode), BaseGuidNameCode positionFrmr = default(BaseGuidNameCode), bool isActive = default(bool))
        {
            this.Id = id;
            this.Guid = guid;
            this.DtIssue = dtIssue;
            this.DtExpire = dtExpire;
            this.Series = series;
            this.Number = number;
            this.RegistrationNumber = registrationNumber;
            // Reference members are stored as given. A null is kept and, with EmitDefaultValue =
            // true, written as null.
            this.SpecialityFrmr = specialityFrmr;
            this.PositionFrmr = positionFrmr;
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
        /// Gets or Sets SpecialityFrmr
        /// </summary>
        [DataMember(Name = "specialityFrmr", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode SpecialityFrmr { get; set; }

        /// <summary>
        /// Gets or Sets PositionFrmr
        /// </summary>
        [DataMember(Name = "positionFrmr", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode PositionFrmr { get; set; }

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
                // Id must be at least 1: Id 0 or -5 yields one result naming "Id", and Id 1 yields
                // none. The member-name array lets callers attach the error to the Id field.
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 1.", new[] { "Id" });
            }

            // Ends the sequence, so at most one result comes out of this method.
            yield break;
        }
    }
}
