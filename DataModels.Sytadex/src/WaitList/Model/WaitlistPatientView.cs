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
    /// WaitlistPatientView
    /// </summary>
    [DataContract(Name = "WaitlistPatientView")]
    public class WaitlistPatientView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistPatientView" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WaitlistPatientView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitlistPatientView" /> class.
        /// </summary>
        /// <param name="id">Идентификатор ожидания (required).</param>
        /// <param name="begin">Дата начала ожидаемого приема (required).</param>
        /// <param name="end">Дата окончания ожидаемого приема (required).</param>
        /// <param name="tmBegin">Время начала приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.) 5 .</param>
        /// <param name="tmEnd">Время окончания приема, строка в любом формате  (например,  \&quot;утро\&quot;, \&quot;после полудня\&quot;, \&quot;до обеда\&quot; и т.д.).</param>
        /// <param name="specialityName">Название специальности врача, которого хочет пациент (required).</param>
        /// <param name="resourceName">ФИО врача, которого хочет пациент или текст \&quot;Любой\&quot;.</param>
        /// <param name="waitlistStatusName">Статус обращения (required).</param>
        public WaitlistPatientView(int id, DateOnly begin, DateOnly end, string tmBegin, string tmEnd, string specialityName, string resourceName, string waitlistStatusName)
        {
            // Values are stored unchecked. The speciality, doctor and status arrive as plain names
            // here, so Validate has no ids to check for them. A null SpecialityName or
            // WaitlistStatusName still passes validation.
            Id = id;
            Begin = begin;
            End = end;
            SpecialityName = specialityName;
            WaitlistStatusName = waitlistStatusName;
            TmBegin = tmBegin;
            TmEnd = tmEnd;
            ResourceName = resourceName;
        }

        /// <summary>
        /// Идентификатор ожидания
        /// </summary>
        /// <value>Идентификатор ожидания</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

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
        /// Название специальности врача, которого хочет пациент
        /// </summary>
        /// <value>Название специальности врача, которого хочет пациент</value>
        [DataMember(Name = "specialityName", IsRequired = true, EmitDefaultValue = true)]
        public string SpecialityName { get; set; }

        /// <summary>
        /// ФИО врача, которого хочет пациент или текст \&quot;Любой\&quot;
        /// </summary>
        /// <value>ФИО врача, которого хочет пациент или текст \&quot;Любой\&quot;</value>
        [DataMember(Name = "resourceName", EmitDefaultValue = false)]
        public string ResourceName { get; set; }

        /// <summary>
        /// Статус обращения
        /// </summary>
        /// <value>Статус обращения</value>
        [DataMember(Name = "waitlistStatusName", IsRequired = true, EmitDefaultValue = true)]
        public string WaitlistStatusName { get; set; }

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
                // Violations are yielded one by one, and the later checks still run. An Id of 0,
                // the int default, fails, and so does any negative id.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 1.", new string[] { "Id" });
            }

            // TmBegin (string) pattern
            if (TmBegin != null)
            {
                // The pattern is anchored only at the start. The first five characters must be two
                // digits, a colon and two digits, and the rest is ignored. "08:00" passes, while
                // "8:00" and an empty string fail. A null value is skipped.
                Regex regexTmBegin = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmBegin.Match(TmBegin).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmBegin, must match a pattern of " + regexTmBegin, new string[] { "TmBegin" });
                }
            }

            // TmEnd (string) pattern
            if (TmEnd != null)
            {
                // TmEnd is checked on its own; no ordering against TmBegin is enforced.
                Regex regexTmEnd = new Regex(@"^\d{2}:\d{2}", RegexOptions.CultureInvariant);
                if (!regexTmEnd.Match(TmEnd).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TmEnd, must match a pattern of " + regexTmEnd, new string[] { "TmEnd" });
                }
            }

            // An instance with no violations yields an empty sequence.
            yield break;
        }
    }
}
