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
    /// WaitlistView
    /// </summary>
    [DataContract(Name = "WaitlistView")]
    public class WaitlistView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistView" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WaitlistView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistView" /> class.
        /// </summary>
        /// <param name="id">Идентификатор ожидания (required).</param>
        /// <param name="organizationName">Название учреждения (required).</param>
        /// <param name="subdivisionName">Название подразделения (required).</param>
        /// <param name="subdivisionAddress">subdivisionAddress.</param>
        /// <param name="patient">patient (required).</param>
        /// <param name="specialityName">Название специальности врача, которого хочет пациент (required).</param>
        /// <param name="positionName">Должность врача.</param>
        /// <param name="resourceName">ФИО врача, которого хочет пациент.</param>
        /// <param name="waitlistStatusName">Статус обращения (required).</param>
        /// <param name="waitlistTypeName">Тип обращения (required).</param>
        /// <param name="complaint">Жалоба пациента.</param>
        /// <param name="note">Примечание.</param>
        /// <param name="begin">Дата начала ожидаемого приема (required).</param>
        /// <param name="end">Дата окончания ожидаемого приема (required).</param>
        /// <param name="tmBegin">Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 .</param>
        /// <param name="tmEnd">Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.).</param>
        /// <param name="results">results.</param>
        public WaitlistView(int id, string organizationName, string subdivisionName, string subdivisionAddress, PatientShort patient, string specialityName, string positionName, string resourceName, string waitlistStatusName, string waitlistTypeName, string complaint, string note, DateOnly begin, DateOnly end, string tmBegin, string tmEnd, List<ResultShort> results)
        {
            // Values are stored unchecked. Required strings that arrive null are written as null.
            // Optional ones, such as SubdivisionAddress or PositionName, are omitted when null.
            Id = id;
            OrganizationName = organizationName;
            SubdivisionName = subdivisionName;
            Patient = patient;
            SpecialityName = specialityName;
            WaitlistStatusName = waitlistStatusName;
            WaitlistTypeName = waitlistTypeName;
            Begin = begin;
            End = end;
            SubdivisionAddress = subdivisionAddress;
            PositionName = positionName;
            ResourceName = resourceName;
            Complaint = complaint;
            Note = note;
            TmBegin = tmBegin;
            TmEnd = tmEnd;
            // The Results list is kept by reference, not copied, so later changes made by the
            // caller show here.
            Results = results;
        }

        /// <summary>
        /// Идентификатор ожидания
        /// </summary>
        /// <value>Идентификатор ожидания</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Название учреждения
        /// </summary>
        /// <value>Название учреждения</value>
        [DataMember(Name = "organizationName", IsRequired = true, EmitDefaultValue = true)]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Название подразделения
        /// </summary>
        /// <value>Название подразделения</value>
        [DataMember(Name = "subdivisionName", IsRequired = true, EmitDefaultValue = true)]
        public string SubdivisionName { get; set; }

        /// <summary>
        /// Gets or Sets SubdivisionAddress
        /// </summary>
        [DataMember(Name = "subdivisionAddress", EmitDefaultValue = false)]
        public string SubdivisionAddress { get; set; }

        /// <summary>
        /// Gets or Sets Patient
        /// </summary>
        [DataMember(Name = "patient", IsRequired = true, EmitDefaultValue = true)]
        public PatientShort Patient { get; set; }

        /// <summary>
        /// Название специальности врача, которого хочет пациент
        /// </summary>
        /// <value>Название специальности врача, которого хочет пациент</value>
        [DataMember(Name = "specialityName", IsRequired = true, EmitDefaultValue = true)]
        public string SpecialityName { get; set; }

        /// <summary>
        /// Должность врача
        /// </summary>
        /// <value>Должность врача</value>
        [DataMember(Name = "positionName", EmitDefaultValue = false)]
        public string PositionName { get; set; }

        /// <summary>
        /// ФИО врача, которого хочет пациент
        /// </summary>
        /// <value>ФИО врача, которого хочет пациент</value>
        [DataMember(Name = "resourceName", EmitDefaultValue = false)]
        public string ResourceName { get; set; }

        /// <summary>
        /// Статус обращения
        /// </summary>
        /// <value>Статус обращения</value>
        [DataMember(Name = "waitlistStatusName", IsRequired = true, EmitDefaultValue = true)]
        public string WaitlistStatusName { get; set; }

        /// <summary>
        /// Тип обращения
        /// </summary>
        /// <value>Тип обращения</value>
        [DataMember(Name = "waitlistTypeName", IsRequired = true, EmitDefaultValue = true)]
        public string WaitlistTypeName { get; set; }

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
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        public List<ResultShort> Results { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TmBegin (string) pattern
            if (TmBegin != null)
            {
                // This type checks only the two time strings. Id is not range-checked here, so 0
                // passes, unlike in Waitlist and WaitlistPatientView. The pattern is
                // start-anchored: "14:00" and "14:00 после полудня" pass, while "2 pm" and an
                // empty string fail.
                Regex regexTmBegin = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmBegin.Match(TmBegin).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmBegin, must match a pattern of " + regexTmBegin, new string[] { "TmBegin" });
                }
            }

            // TmEnd (string) pattern
            if (TmEnd != null)
            {
                // TmEnd is checked independently of TmBegin, and digits are not range-checked, so
                // "25:70" passes.
                Regex regexTmEnd = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmEnd.Match(TmEnd).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmEnd, must match a pattern of " + regexTmEnd, new string[] { "TmEnd" });
                }
            }

            // Neither the Results items nor Patient are validated from here, and Begin is not
            // compared with End.
            yield break;
        }
    }
}
