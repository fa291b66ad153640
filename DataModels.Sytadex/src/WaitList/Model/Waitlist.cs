using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using DataModels.Sytadex.Resources.Model;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// Waitlist
    /// </summary>
    [DataContract(Name = "Waitlist")]
    public class Waitlist : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Waitlist" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected Waitlist() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Waitlist" /> class.
        /// </summary>
        /// <param name="id">Идентификатор ожидания (required).</param>
        /// <param name="guid">Идентификатор ожидания на портале (required).</param>
        /// <param name="organization">organization (required).</param>
        /// <param name="subdivision">subdivision (required).</param>
        /// <param name="patient">patient (required).</param>
        /// <param name="speciality">speciality (required).</param>
        /// <param name="resource">resource.</param>
        /// <param name="complaint">Жалоба пациента.</param>
        /// <param name="note">Примечание.</param>
        /// <param name="begin">Дата начала ожидаемого приема (required).</param>
        /// <param name="end">Дата окончания ожидаемого приема (required).</param>
        /// <param name="tmBegin">Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 .</param>
        /// <param name="tmEnd">Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.).</param>
        /// <param name="status">status (required).</param>
        /// <param name="type">type.</param>
        /// <param name="paymentType">paymentType.</param>
        /// <param name="cancelReason">cancelReason.</param>
        /// <param name="cancelComment">Комментарий к причине отмены.</param>
        /// <param name="appointment">appointment.</param>
        public Waitlist(int id, Guid guid, DataModels.Sytadex.Common.Model.BaseGuidNameCode organization, DataModels.Sytadex.Common.Model.BaseGuidNameCode subdivision, PatientShort patient, DataModels.Sytadex.Common.Model.BaseGuidNameCode speciality, Resource resource, string complaint, string note, DateOnly begin, DateOnly end, string tmBegin, string tmEnd, DataModels.Sytadex.Common.Model.BaseGuidNameCode status, DataModels.Sytadex.Common.Model.BaseGuidNameCode type, List<DataModels.Sytadex.Common.Model.BaseGuidNameCode> paymentType, DataModels.Sytadex.Common.Model.BaseGuidNameCode cancelReason, string cancelComment, AppointmentShort appointment)
        {
            // Assignment order has no effect, since each target is a plain auto-property setter.
            // No argument is checked, so a null Organization, Patient or Status is stored as is.
            // Begin and End are never compared, so an End earlier than Begin is kept and also
            // passes validation.
            Id = id;
            Guid = guid;
            Organization = organization;
            Subdivision = subdivision;
            Patient = patient;
            Speciality = speciality;
            Begin = begin;
            End = end;
            Status = status;
            Resource = resource;
            Complaint = complaint;
            Note = note;
            TmBegin = tmBegin;
            TmEnd = tmEnd;
            Type = type;
            PaymentType = paymentType;
            CancelReason = cancelReason;
            CancelComment = cancelComment;
            Appointment = appointment;
        }

        /// <summary>
        /// Идентификатор ожидания
        /// </summary>
        /// <value>Идентификатор ожидания</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор ожидания на портале
        /// </summary>
        /// <value>Идентификатор ожидания на портале</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Organization
        /// </summary>
        [DataMember(Name = "organization", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Organization { get; set; }

        /// <summary>
        /// Gets or Sets Subdivision
        /// </summary>
        [DataMember(Name = "subdivision", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Subdivision { get; set; }

        /// <summary>
        /// Gets or Sets Patient
        /// </summary>
        [DataMember(Name = "patient", IsRequired = true, EmitDefaultValue = true)]
        public PatientShort Patient { get; set; }

        /// <summary>
        /// Gets or Sets Speciality
        /// </summary>
        [DataMember(Name = "speciality", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Speciality { get; set; }

        /// <summary>
        /// Gets or Sets Resource
        /// </summary>
        [DataMember(Name = "resource", EmitDefaultValue = false)]
        public Resource Resource { get; set; }

        /// <summary>
        /// Жалоба пациента
        /// </summary>
        /// <value>Жалоба пациента</value>
        [DataMember(Name = "complaint", EmitDefaultValue = false)]
        public string Complaint { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        /// <value>Примечание</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// Дата начала ожидаемого приема
        /// </summary>
        /// <value>Дата начала ожидаемого приема</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Дата окончания ожидаемого приема
        /// </summary>
        /// <value>Дата окончания ожидаемого приема</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 
        /// </summary>
        /// <value>Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 </value>
        [DataMember(Name = "tmBegin", EmitDefaultValue = false)]
        public string TmBegin { get; set; }

        /// <summary>
        /// Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.)
        /// </summary>
        /// <value>Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.)</value>
        [DataMember(Name = "tmEnd", EmitDefaultValue = false)]
        public string TmEnd { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Status { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Type { get; set; }

        /// <summary>
        /// Gets or Sets PaymentType
        /// </summary>
        [DataMember(Name = "paymentType", EmitDefaultValue = false)]
        public List<DataModels.Sytadex.Common.Model.BaseGuidNameCode> PaymentType { get; set; }

        /// <summary>
        /// Gets or Sets CancelReason
        /// </summary>
        [DataMember(Name = "cancelReason", EmitDefaultValue = false)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode CancelReason { get; set; }

        /// <summary>
        /// Комментарий к причине отмены
        /// </summary>
        /// <value>Комментарий к причине отмены</value>
        [DataMember(Name = "cancelComment", EmitDefaultValue = false)]
        public string CancelComment { get; set; }

        /// <summary>
        /// Gets or Sets Appointment
        /// </summary>
        [DataMember(Name = "appointment", EmitDefaultValue = false)]
        public AppointmentShort Appointment { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Id (int) minimum
            if (Id < (int)1)
            {
                // Every check below still runs after an earlier one fails, because this iterator
                // yields one result per violation. Callers therefore receive all errors together.
                // An Id left at the int default of 0 fails here, as does any negative id.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 1.", new string[] { "Id" });
            }

            // TmBegin (string) pattern
            if (TmBegin != null)
            {
                // The pattern is anchored only at the start. The first five characters must be two
                // digits, a colon and two digits, and anything after them is ignored. "09:30" and
                // "09:30 утро" pass, while "9:30", "утро" and an empty string fail. Digits are not
                // range-checked, so "99:99" passes.
                Regex regexTmBegin = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmBegin.Match(TmBegin).Success)
                {
                    // Regex.ToString returns the pattern text, so the message ends with
                    // ^\d{2}:\d{2}. The member name array ties the error to TmBegin.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmBegin, must match a pattern of " + regexTmBegin, new string[] { "TmBegin" });
                }
            }

            // TmEnd (string) pattern
            if (TmEnd != null)
            {
                // The same start-anchored rule is applied to TmEnd on its own. An end before the
                // start, such as "18:00" then "08:00", is not detected.
                Regex regexTmEnd = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmEnd.Match(TmEnd).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmEnd, must match a pattern of " + regexTmEnd, new string[] { "TmEnd" });
                }
            }

            // This ends the sequence. An instance with no violations yields no results, which
            // Validator treats as valid.
            yield break;
        }
    }
}
