/*
 * Carries a user's GUID and full name as a data contract named guid and fio, both required and
 * always written; the name starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytadex.DataModels.Common.Model;

/// <summary>
/// Краткая информация о пользователе
/// </summary>
[DataContract(Name = "UserShort")]
public class UserShort: IValidatableObject
{
    /// <summary>
    /// GUID пользователя
    /// </summary>
    [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
    public Guid Guid { get; set; }

    /// <summary>
    /// ФИО пользователя
    /// </summary>
    [DataMember(Name = "fio", IsRequired = true, EmitDefaultValue = true)]
    public string Fio { get; set; } = string.Empty;
    

    /// <summary>
    /// Reachable only through the interface; it yields no results, so every instance validates.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
}
