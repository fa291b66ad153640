using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;

namespace DataModels.Sytadex.Resources.Model
{
    /// <summary>
    /// Resource
    /// </summary>
    [DataContract(Name = "Resource")]
    public class Resource : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Resource" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected Resource() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Resource" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="speciality">speciality.</param>
        /// <param name="cabinet">cabinet.</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="isEnabledSchedule">isEnabledSchedule (required).</param>
        /// <param name="isEnabledWaitingList">isEnabledWaitingList (required).</param>
        /// <param name="isOnlyReferralNote">isOnlyReferralNote (required).</param>
        /// <param name="note">note.</param>
        public Resource(int id, Guid guid, BaseGuidNameCode speciality, CabinetShort cabinet, DateOnly begin, DateOnly end, bool isEnabledSchedule, bool isEnabledWaitingList, bool isOnlyReferralNote, string note)
        {
            // These are plain assignments, so their order has no effect. Nothing here checks nulls
            // or ranges. Speciality, Cabinet and Note may be null; with EmitDefaultValue false,
            // DataContract output then leaves them out. The required flags are always written,
            // false included.
            Id = id;
            Guid = guid;
            Begin = begin;
            End = end;
            IsEnabledSchedule = isEnabledSchedule;
            IsEnabledWaitingList = isEnabledWaitingList;
            IsOnlyReferralNote = isOnlyReferralNote;
            Speciality = speciality;
            Cabinet = cabinet;
            Note = note;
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
        /// Gets or Sets Speciality
        /// </summary>
        [DataMember(Name = "speciality", EmitDefaultValue = false)]
        public BaseGuidNameCode Speciality { get; set; }

        /// <summary>
        /// Gets or Sets Cabinet
        /// </summary>
        [DataMember(Name = "cabinet", EmitDefaultValue = false)]
        public CabinetShort Cabinet { get; set; }

        /// <summary>
        /// Начало периода
        /// </summary>
        /// <value>Начало периода</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Окончание периода
        /// </summary>
        /// <value>Окончание периода</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Признак штатного расписания для расписания - Включено | Выключено
        /// </summary>
        /// <value>Признак штатного расписания для расписания - Включено | Выключено</value>
        [DataMember(Name = "isEnabledSchedule", IsRequired = true, EmitDefaultValue = true)]
        public bool IsEnabledSchedule { get; set; }

        /// <summary>
        /// Признак штатного расписания для листа ожидания - Включено | Выключено
        /// </summary>
        /// <value>Признак штатного расписания для листа ожидания - Включено | Выключено</value>
        [DataMember(Name = "isEnabledWaitingList", IsRequired = true, EmitDefaultValue = true)]
        public bool IsEnabledWaitingList { get; set; }

        /// <summary>
        /// Признак штатного расписания для направления - Доступно | Недоступно
        /// </summary>
        /// <value>Признак штатного расписания для направления - Доступно | Недоступно</value>
        [DataMember(Name = "isOnlyReferralNote", IsRequired = true, EmitDefaultValue = true)]
        public bool IsOnlyReferralNote { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        /// <value>Примечание</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Id (int) minimum
            if (this.Id < (int)0)
            {
                // An Id below 0 fails, and 0 itself passes. For example, Id = -1 yields one result
                // naming the "Id" member, which callers such as Validator can attach to that
                // field.
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Only Id is checked. Begin, End, the three flags and the nested Speciality and
            // Cabinet objects are not validated here, so any combination of dates passes.
            yield break;
        }
    }
}
