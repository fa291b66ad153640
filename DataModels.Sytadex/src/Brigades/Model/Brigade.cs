using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Brigades.Model
{
    /// <summary>
    /// Brigade
    /// </summary>
    [DataContract(Name = "Brigade")]
    public class Brigade : IValidatableObject
    {
        /// <summary>
        /// Full brigade record with its organisation, subdivision and department; IsMobile is
        /// required and written even when false. The protected constructor leaves every property at
        /// its default.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected Brigade() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Brigade" /> class.
        /// </summary>
        /// <param name="id">ID brigade. Возвращается только если сущность относится к назначенному ресурсу. (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="organization">organization (required).</param>
        /// <param name="subdivision">subdivision (required).</param>
        /// <param name="department">department (required).</param>
        /// <param name="begin">Дата начала действия (required).</param>
        /// <param name="end">Дата окончания действия (required).</param>
        /// <param name="isMobile">Признак мобильной бригады (required).</param>
        /// <param name="name">Name. (required).</param>
        /// <param name="note">note.</param>
        public Brigade(int id, Guid guid, OrganizationUnitShort organization, OrganizationUnitShort subdivision, OrganizationUnitShort department, DateOnly begin, DateOnly end, bool isMobile, string name, string note)
        {
            // Id is a non-nullable int written even at its default. An id that is never set
            // therefore reaches the wire as 0, which also passes the Id >= 0 check.
            Id = id;
            Guid = guid;
            Organization = organization;
            Subdivision = subdivision;
            Department = department;
            // Begin and End are DateOnly values with no time or zone part. They are stored as
            // given and not compared with each other here.
            Begin = begin;
            End = end;
            IsMobile = isMobile;
            Name = name;
            // Note is optional and a null Note is left out of output, while Name is required and
            // written even when null.
            Note = note;
        }

        /// <summary>
        /// ID brigade. Возвращается только если сущность относится к назначенному ресурсу.
        /// </summary>
        /// <value>ID brigade. Возвращается только если сущность относится к назначенному ресурсу.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Organization
        /// </summary>
        [DataMember(Name = "organization", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Organization { get; set; }

        /// <summary>
        /// Gets or Sets Subdivision
        /// </summary>
        [DataMember(Name = "subdivision", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Subdivision { get; set; }

        /// <summary>
        /// Gets or Sets Department
        /// </summary>
        [DataMember(Name = "department", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Department { get; set; }

        /// <summary>
        /// Дата начала действия
        /// </summary>
        /// <value>Дата начала действия</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Дата окончания действия
        /// </summary>
        /// <value>Дата окончания действия</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Признак мобильной бригады
        /// </summary>
        /// <value>Признак мобильной бригады</value>
        [DataMember(Name = "isMobile", IsRequired = true, EmitDefaultValue = true)]
        public bool IsMobile { get; set; }
                    
        /// <summary>
        /// Name.
        /// </summary>
        /// <value>Name.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Id (int) minimum
            if (Id < (int)0)
            {
                // Only negative ids are reported; 0 is accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // The method is an iterator, so the check runs only when the result is enumerated. A
            // brigade with Id 0 or more yields an empty sequence.
            yield break;
        }
    }
}
