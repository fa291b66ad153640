using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.Resources.Model
{
    /// <summary>
    /// ResourceSave
    /// </summary>
    [DataContract(Name = "ResourceSave")]
    public class ResourceSave : IValidatableObject
    {
        /// <summary>
        /// Defines Entity
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public enum EntityEnum
        {
            /// <summary>
            /// Enum Cabinet for value: cabinet
            /// </summary>
            [EnumMember(Value = "cabinet")]
            Cabinet = 1,

            /// <summary>
            /// Enum Position for value: position
            /// </summary>
            [EnumMember(Value = "position")]
            Position = 2,

            /// <summary>
            /// Enum Equipment for value: equipment
            /// </summary>
            [EnumMember(Value = "equipment")]
            Equipment = 3,

            /// <summary>
            /// Enum Brigade for value: brigade
            /// </summary>
            [EnumMember(Value = "brigade")]
            Brigade = 4,

            /// <summary>
            /// Enum Commission for value: commission
            /// </summary>
            [EnumMember(Value = "commission")]
            Commission = 5
        }

        /// <summary>
        /// Gets or Sets Entity
        /// </summary>
        [DataMember(Name = "entity", IsRequired = true, EmitDefaultValue = true)]
        public EntityEnum Entity { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSave" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResourceSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSave" /> class.
        /// </summary>
        /// <param name="entity">entity (required).</param>
        /// <param name="entityId">entityId (required).</param>
        /// <param name="specialityId">specialityId.</param>
        /// <param name="cabinetId">cabinetId.</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="isEnabledSchedule">isEnabledSchedule (required).</param>
        /// <param name="isEnabledWaitingList">isEnabledWaitingList (required).</param>
        /// <param name="isOnlyReferralNote">isOnlyReferralNote (required).</param>
        /// <param name="note">note.</param>
        public ResourceSave(EntityEnum entity, int entityId, int? specialityId, string cabinetId, DateOnly begin, DateOnly end, bool isEnabledSchedule, bool isEnabledWaitingList, bool isOnlyReferralNote, string note)
        {
            // EntityEnum members start at 1, so the default 0 names no member. An instance created
            // through the protected constructor keeps 0 until Entity is set. Entity is required
            // with EmitDefaultValue true, so it is always written.
            Entity = entity;
            EntityId = entityId;
            Begin = begin;
            End = end;
            IsEnabledSchedule = isEnabledSchedule;
            IsEnabledWaitingList = isEnabledWaitingList;
            IsOnlyReferralNote = isOnlyReferralNote;
            // SpecialityId is nullable. With EmitDefaultValue false, DataContract output drops
            // only null, because null is the default of int?, so a SpecialityId of 0 is still
            // written. CabinetId and Note are likewise dropped only when null.
            SpecialityId = specialityId;
            CabinetId = cabinetId;
            Note = note;
        }

        /// <summary>
        /// Gets or Sets EntityId
        /// </summary>
        [DataMember(Name = "entityId", IsRequired = true, EmitDefaultValue = true)]
        public int EntityId { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityId
        /// </summary>
        [DataMember(Name = "specialityId", EmitDefaultValue = false)]
        public int? SpecialityId { get; set; }

        /// <summary>
        /// Gets or Sets CabinetId
        /// </summary>
        [DataMember(Name = "cabinetId", EmitDefaultValue = false)]
        public string CabinetId { get; set; }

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
            // Yields no results. EntityId, the period and the optional ids pass unchecked, unlike
            // Resource, which rejects a negative Id. Required members are marked only through
            // DataMember IsRequired, and this method does not re-check them, so a null-free but
            // negative EntityId still validates.
            yield break;
        }
    }

}
