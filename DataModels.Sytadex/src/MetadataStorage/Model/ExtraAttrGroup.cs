using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.MetadataStorage.Model
{ 
    /// <summary>
    /// Data contract for a named group of extra attributes, dated by DtBeg and DtEnd. All five
    /// members are required and always emitted, defaults included.
    /// </summary>
    [DataContract(Name = "ExtraAttrGroup")]
    public class ExtraAttrGroup : IValidatableObject
    {
        /// <summary>
        /// For deserializers. Code and Name stay null and the id stays 0 until set.
        /// </summary>
        [JsonConstructorAttribute]
        protected ExtraAttrGroup() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtraAttrGroup" /> class.
        /// </summary>
        /// <param name="extraAttrGroupId">extraAttrGroupId (required).</param>
        /// <param name="dtBeg">dtBeg (required).</param>
        /// <param name="dtEnd">dtEnd (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        public ExtraAttrGroup(int extraAttrGroupId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            // Arguments are stored without checks, so null strings pass straight through to the
            // properties.
            ExtraAttrGroupId = extraAttrGroupId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Gets or Sets ExtraAttrGroupId
        /// </summary>
        [DataMember(Name = "extraAttrGroupId", IsRequired = true, EmitDefaultValue = true)]
        public int ExtraAttrGroupId { get; set; }

        /// <summary>
        /// Gets or Sets DtBeg
        /// </summary>
        [DataMember(Name = "dtBeg", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtBeg { get; set; }

        /// <summary>
        /// Gets or Sets DtEnd
        /// </summary>
        [DataMember(Name = "dtEnd", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtEnd { get; set; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }


        /// <summary>
        /// Yields nothing, so any instance validates, including one with null Code or Name.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
