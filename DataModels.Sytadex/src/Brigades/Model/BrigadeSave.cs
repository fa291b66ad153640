using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Brigades.Model
{
    /// <summary>
    /// BrigadeSave
    /// </summary>
    [DataContract(Name = "BrigadeSave")]
    public class BrigadeSave : IValidatableObject
    {
        /// <summary>
        /// Input for creating or changing a brigade, carrying only DepartmentId with no Id or Guid.
        /// The protected constructor leaves DepartmentId 0 and both dates at DateOnly.MinValue.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected BrigadeSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BrigadeSave" /> class.
        /// </summary>
        /// <param name="departmentId">ID department (required).</param>
        /// <param name="begin">Дата начала действия (required).</param>
        /// <param name="end">Дата окончания действия (required).</param>
        /// <param name="isMobile">Признак мобильной бригады (required).</param>
        /// <param name="name">Name. (required).</param>
        /// <param name="note">note.</param>
        public BrigadeSave(int departmentId, DateOnly begin, DateOnly end, bool isMobile, string name, string note)
        {
            // No argument is checked, and a null Name is kept although the contract marks it
            // required.
            DepartmentId = departmentId;
            // Begin and End are stored as given and not compared with each other here.
            Begin = begin;
            End = end;
            IsMobile = isMobile;
            Name = name;
            Note = note;
        }

        /// <summary>
        /// ID department
        /// </summary>
        /// <value>ID department</value>
        [DataMember(Name = "departmentId", IsRequired = true, EmitDefaultValue = true)]
        public int DepartmentId { get; set; }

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
            // Yields nothing for any input, so a DepartmentId of 0 or below also passes.
            yield break;
        }
    }
}
