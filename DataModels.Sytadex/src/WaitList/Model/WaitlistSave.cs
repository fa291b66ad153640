using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// WaitlistSave
    /// </summary>
    [DataContract(Name = "WaitlistSave")]
    public class WaitlistSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistSave" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WaitlistSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistSave" /> class.
        /// </summary>
        /// <param name="subdivisionId">subdivisionId (required).</param>
        /// <param name="patient">patient (required).</param>
        /// <param name="resourceId">resourceId.</param>
        /// <param name="specialityId">specialityId (required).</param>
        /// <param name="complaint">Жалоба пациента.</param>
        /// <param name="note">Примечание.</param>
        /// <param name="begin">Дата начала ожидаемого приема (required).</param>
        /// <param name="end">Дата окончания ожидаемого приема (required).</param>
        /// <param name="tmBegin">Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 .</param>
        /// <param name="tmEnd">Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.).</param>
        /// <param name="typeId">typeId.</param>
        /// <param name="statusId">statusId.</param>
        /// <param name="paymentTypeIds">paymentTypeIds.</param>
        /// <param name="cancelReasonId">cancelReasonId.</param>
        /// <param name="cancelComment">Комментарий к причине отмены.</param>
        /// <param name="appointmentId">appointmentId.</param>
        public WaitlistSave(int subdivisionId, PatientShort patient, int? resourceId, int specialityId, string complaint, string note, DateOnly begin, DateOnly end, string tmBegin, string tmEnd, int? typeId, int? statusId, List<int> paymentTypeIds, int? cancelReasonId, string cancelComment, int? appointmentId)
        {
            // Values are stored without checks. The nullable ids use null for "not set". With
            // EmitDefaultValue = false, a null ResourceId, TypeId, StatusId, CancelReasonId or
            // AppointmentId is left out of the output. SubdivisionId and SpecialityId are always
            // written, even as 0.
            SubdivisionId = subdivisionId;
            Patient = patient;
            SpecialityId = specialityId;
            Begin = begin;
            End = end;
            ResourceId = resourceId;
            Complaint = complaint;
            Note = note;
            TmBegin = tmBegin;
            TmEnd = tmEnd;
            TypeId = typeId;
            StatusId = statusId;
            PaymentTypeIds = paymentTypeIds;
            CancelReasonId = cancelReasonId;
            CancelComment = cancelComment;
            AppointmentId = appointmentId;
        }

        /// <summary>
        /// Gets or Sets SubdivisionId
        /// </summary>
        [DataMember(Name = "subdivisionId", IsRequired = true, EmitDefaultValue = true)]
        public int SubdivisionId { get; set; }

        /// <summary>
        /// Gets or Sets Patient
        /// </summary>
        [DataMember(Name = "patient", IsRequired = true, EmitDefaultValue = true)]
        public PatientShort Patient { get; set; }

        /// <summary>
        /// Gets or Sets ResourceId
        /// </summary>
        [DataMember(Name = "resourceId", EmitDefaultValue = false)]
        public int? ResourceId { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityId
        /// </summary>
        [DataMember(Name = "specialityId", IsRequired = true, EmitDefaultValue = true)]
        public int SpecialityId { get; set; }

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
        /// Gets or Sets TypeId
        /// </summary>
        [DataMember(Name = "typeId", EmitDefaultValue = false)]
        public int? TypeId { get; set; }

        /// <summary>
        /// Gets or Sets StatusId
        /// </summary>
        [DataMember(Name = "statusId", EmitDefaultValue = false)]
        public int? StatusId { get; set; }

        /// <summary>
        /// Gets or Sets PaymentTypeIds
        /// </summary>
        [DataMember(Name = "paymentTypeIds", EmitDefaultValue = false)]
        public List<int> PaymentTypeIds { get; set; }

        /// <summary>
        /// Gets or Sets CancelReasonId
        /// </summary>
        [DataMember(Name = "cancelReasonId", EmitDefaultValue = false)]
        public int? CancelReasonId { get; set; }

        /// <summary>
        /// Комментарий к причине отмены
        /// </summary>
        /// <value>Комментарий к причине отмены</value>
        [DataMember(Name = "cancelComment", EmitDefaultValue = false)]
        public string CancelComment { get; set; }

        /// <summary>
        /// Gets or Sets AppointmentId
        /// </summary>
        [DataMember(Name = "appointmentId", EmitDefaultValue = false)]
        public int? AppointmentId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // SubdivisionId (int) minimum
            if (SubdivisionId < (int)1)
            {
                // All checks run, and each violation is yielded separately, so several errors can
                // come back together. A SubdivisionId of 0, the int default, fails.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for SubdivisionId, must be a value greater than or equal to 1.", new string[] { "SubdivisionId" });
            }

            // ResourceId (int?) minimum
            if (ResourceId < (int?)1)
            {
                // A lifted comparison against null is false, so a null ResourceId passes. Only a
                // present value below 1 fails: null gives no error, while 0 or -5 gives one. The
                // same holds for TypeId, StatusId, CancelReasonId and AppointmentId below.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ResourceId, must be a value greater than or equal to 1.", new string[] { "ResourceId" });
            }

            // SpecialityId (int) minimum
            if (SpecialityId < (int)1)
            {
                // SpecialityId is non-nullable, so leaving it unset gives 0, which fails here.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for SpecialityId, must be a value greater than or equal to 1.", new string[] { "SpecialityId" });
            }

            // TmBegin (string) pattern
            if (TmBegin != null)
            {
                // The pattern is anchored only at the start. It requires two digits, a colon and
                // two digits as the first five characters and ignores the rest. "10:15" and "10:15
                // утро" pass, while "10.15", "утро" and an empty string fail. A null value is not
                // checked.
                Regex regexTmBegin = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmBegin.Match(TmBegin).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmBegin, must match a pattern of " + regexTmBegin, new string[] { "TmBegin" });
                }
            }

            // TmEnd (string) pattern
            if (TmEnd != null)
            {
                Regex regexTmEnd = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmEnd.Match(TmEnd).Success)
                {
                    // This check is independent of TmBegin, so a TmEnd earlier than TmBegin yields
                    // no error.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmEnd, must match a pattern of " + regexTmEnd, new string[] { "TmEnd" });
                }
            }

            // TypeId (int?) minimum
            if (TypeId < (int?)1)
            {
                // These ids are checked only against their lower bound. No rule ties
                // CancelReasonId or CancelComment to any particular StatusId.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypeId, must be a value greater than or equal to 1.", new string[] { "TypeId" });
            }

            // StatusId (int?) minimum
            if (StatusId < (int?)1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for StatusId, must be a value greater than or equal to 1.", new string[] { "StatusId" });
            }

            // CancelReasonId (int?) minimum
            if (CancelReasonId < (int?)1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CancelReasonId, must be a value greater than or equal to 1.", new string[] { "CancelReasonId" });
            }

            // AppointmentId (int?) minimum
            if (AppointmentId < (int?)1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for AppointmentId, must be a value greater than or equal to 1.", new string[] { "AppointmentId" });
            }

            // PaymentTypeIds is not checked, so a list holding 0 or duplicate ids yields no error.
            // A Begin later than End yields none either.
            yield break;
        }
    }
}
