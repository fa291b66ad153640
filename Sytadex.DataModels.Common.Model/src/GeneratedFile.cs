/*
 * Pairs a file format label with the raw file bytes; both are required and default to an empty
 * string and an empty array, so neither is null on a new instance.
 */
#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    [DataContract(Name = "GeneratedFile")]
    public class GeneratedFile : IValidatableObject
    {
        /// <summary>
        /// Формат файла
        /// </summary>
        /// <value>Формат файла</value>
        [DataMember(Name = "format", IsRequired = true, EmitDefaultValue = true)]
        public string Format { get; set; } = string.Empty;

        /// <summary>
        /// Двоичные данные файла
        /// </summary>
        /// <value>Двоичные данные файла</value>
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public byte[] Data { get; set; } = Array.Empty<byte>();

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is checked, so an empty Data array or an empty Format still passes
            // validation.
            yield break;
        }
    }
}
