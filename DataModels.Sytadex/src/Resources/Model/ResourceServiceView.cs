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
    /// ResourceServiceView
    /// </summary>
    [DataContract(Name = "ResourceServiceView")]
    public class ResourceServiceView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceServiceView" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResourceServiceView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceServiceView" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="activityPeriod">activityPeriod (required).</param>
        public ResourceServiceView(int id, Guid guid, string code, string name, string activityPeriod)
        {
            // Values are stored as given, without null checks. ActivityPeriod is a single string,
            // unlike the DateOnly Begin and End on Resource, so no date logic applies to it here.
            Id = id;
            Guid = guid;
            Code = code;
            Name = name;
            ActivityPeriod = activityPeriod;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Глобал идентификатор
        /// </summary>
        /// <value>Глобал идентификатор</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        /// <value>Код</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        /// <value>Наименование</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Период действия
        /// </summary>
        /// <value>Период действия</value>
        [DataMember(Name = "activityPeriod", IsRequired = true, EmitDefaultValue = true)]
        public string ActivityPeriod { get; set; }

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
                // Id must be 0 or more. Id = -1 yields one result keyed to "Id", and Id = 0
                // passes.
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Code, Name and ActivityPeriod are marked required for serialization but are not
            // null-checked here, so a null string still passes this method.
            yield break;
        }
    }
}
