#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    /// <summary>
    /// Organisational unit with a validity period from Begin to End. Both dates are required, while
    /// code and oid are optional and dropped from the output when null.
    /// </summary>
    [DataContract(Name = "OrganizationUnitShort")]
    public class OrganizationUnitShort : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Идентификатор объекта ГУИД
        /// </summary>
        /// <value>Идентификатор объекта ГУИД</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string? Code { get; set; }

        /// <summary>
        /// OID объекта
        /// </summary>
        /// <value>OID объекта</value>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string? Oid { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Начало действия
        /// </summary>
        /// <value>Начало действия</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Окончание действия
        /// </summary>
        /// <value>Окончание действия</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing compares Begin with End or checks code and oid, so callers must not assume
            // Begin is on or before End.
            yield break;
        }
    }
}
