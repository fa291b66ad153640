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
    /// ResourceView
    /// </summary>
    [DataContract(Name = "ResourceView")]
    public class ResourceView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceView" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResourceView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceView" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="specialityName">specialityName (required).</param>
        /// <param name="cabinetName">cabinetName.</param>
        /// <param name="note">note.</param>
        /// <param name="activityPeriod">activityPeriod (required).</param>
        /// <param name="isEnabledSchedule">isEnabledSchedule (required).</param>
        public ResourceView(int id, Guid guid, string specialityName, string cabinetName, string note, string activityPeriod, bool isEnabledSchedule)
        {
            // Required values are assigned first, then the optional CabinetName and Note. The
            // order has no effect because these are plain property sets. SpecialityName is
            // required here, while the matching Speciality on Resource may be null.
            Id = id;
            Guid = guid;
            SpecialityName = specialityName;
            ActivityPeriod = activityPeriod;
            IsEnabledSchedule = isEnabledSchedule;
            // A null CabinetName or Note is left out of DataContract output because
            // EmitDefaultValue is false. Required members are written even when null or false.
            CabinetName = cabinetName;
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
        /// Наименование специальности
        /// </summary>
        /// <value>Наименование специальности</value>
        [DataMember(Name = "specialityName", IsRequired = true, EmitDefaultValue = true)]
        public string SpecialityName { get; set; }

        /// <summary>
        /// Наименование кабинета
        /// </summary>
        /// <value>Наименование кабинета</value>
        [DataMember(Name = "cabinetName", EmitDefaultValue = false)]
        public string CabinetName { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        /// <value>Примечание</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// Период действия
        /// </summary>
        /// <value>Период действия</value>
        [DataMember(Name = "activityPeriod", IsRequired = true, EmitDefaultValue = true)]
        public string ActivityPeriod { get; set; }

        /// <summary>
        /// Признак штатного расписания для расписания - Включено | Выключено
        /// </summary>
        /// <value>Признак штатного расписания для расписания - Включено | Выключено</value>
        [DataMember(Name = "isEnabledSchedule", IsRequired = true, EmitDefaultValue = true)]
        public bool IsEnabledSchedule { get; set; }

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
                // A negative Id fails and 0 passes. This is the only rule, so at most one result
                // comes back.
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Only Id is checked. The strings and IsEnabledSchedule are not validated, so a null
            // SpecialityName or ActivityPeriod passes.
            yield break;
        }
    }
}
