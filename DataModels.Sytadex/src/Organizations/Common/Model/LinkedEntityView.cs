using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Organizations.Common.Model
{
    /// <summary>
    /// Сокращенное описание головного отделения
    /// </summary>
    [DataContract(Name = "LinkedEntityView")]
    public class LinkedEntityView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedEntityView" /> class.
        /// </summary>
        /// <param name="id">ИД головного отделения (required).</param>
        /// <param name="guid">Глобальный уникальный идентификатор головного отделения (required).</param>
        /// <param name="name">Наименование головного отделения (required).</param>
        /// <param name="activityPeriod">Период актуальности записи об организации (required).</param>
        /// <param name="departmentName">Полное наименование главного подразделения головного отделения (required).</param>
        /// <param name="subdivisionName">Наименование структурной единицы (required).</param>

        [JsonConstructor]
        protected LinkedEntityView() { }
        /// <summary>
        /// Stores each argument as given, with no null, range or format checks. The protected
        /// parameterless constructor marked [JsonConstructor] is the deserialization path, and it
        /// fills the properties through their setters instead of through this constructor.
        /// </summary>
        public LinkedEntityView(int id, Guid guid, string name, string activityPeriod, string departmentName, string subdivisionName)
        {
            Id = id;
            Guid = guid;
            Name = name;
            // The activity period stays a plain string and is never parsed here, so its format is
            // whatever the caller or the service supplies.
            ActivityPeriod = activityPeriod;
            DepartmentName = departmentName;
            SubdivisionName = subdivisionName;
        }

        /// <summary>
        /// ИД головного отделения
        /// </summary>
        /// <value>ИД головного отделения</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Глобальный уникальный идентификатор головного отделения
        /// </summary>
        /// <value>Глобальный уникальный идентификатор головного отделения</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Наименование головного отделения
        /// </summary>
        /// <value>Наименование головного отделения</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Период актуальности записи об организации
        /// </summary>
        /// <value>Период актуальности записи об организации</value>
        [DataMember(Name = "activityPeriod", IsRequired = true, EmitDefaultValue = true)]
        public string ActivityPeriod { get; set; }

        /// <summary>
        /// Полное наименование главного подразделения головного отделения
        /// </summary>
        /// <value>Полное наименование главного подразделения головного отделения</value>
        [DataMember(Name = "departmentName", IsRequired = true, EmitDefaultValue = true)]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Наименование структурной единицы
        /// </summary>
        /// <value>Наименование структурной единицы</value>
        [DataMember(Name = "subdivisionName", IsRequired = true, EmitDefaultValue = true)]
        public string SubdivisionName { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields an empty sequence, so validating this object reports nothing. The
            // IsRequired flags on its members are not enforced here, and System.Text.Json does not
            // read [DataMember] at all.
            yield break;
        }
    }
}
