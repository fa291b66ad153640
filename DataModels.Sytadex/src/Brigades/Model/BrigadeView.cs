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
    /// BrigadeView
    /// </summary>
    [DataContract(Name = "BrigadeView")]
    public class BrigadeView : IValidatableObject
    {
        /// <summary>
        /// List form of a brigade with no organisational units. The protected constructor serves
        /// deserialization and leaves every property at its default.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected BrigadeView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BrigadeView" /> class.
        /// </summary>
        /// <param name="id">ID brigade (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="begin">Дата начала действия (required).</param>
        /// <param name="end">Дата окончания действия (required).</param>
        /// <param name="isMobile">Признак мобильной бригады (required).</param>
        /// <param name="name">Name. (required).</param>
        /// <param name="note">note.</param>
        public BrigadeView(int id, Guid guid, DateOnly begin, DateOnly end, bool isMobile, string name, string note)
        {
            // Values are stored unchecked; the Id minimum applies only when Validate is
            // enumerated.
            Id = id;
            Guid = guid;
            Begin = begin;
            End = end;
            // IsMobile is always written, even when false, since it is a required member with
            // EmitDefaultValue true.
            IsMobile = isMobile;
            Name = name;
            // A null Note is omitted on output, but a null Name is still written because its
            // EmitDefaultValue is true.
            Note = note;
        }

        /// <summary>
        /// ID brigade
        /// </summary>
        /// <value>ID brigade</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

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
                // Id 0 passes; only negative ids are reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Runs only when enumerated, and a view with Id 0 or more yields an empty sequence.
            yield break;
        }
    }
}
