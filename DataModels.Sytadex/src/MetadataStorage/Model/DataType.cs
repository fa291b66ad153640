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
    /// Data contract for a data type record valid from DtBeg to DtEnd. IsRequired with
    /// EmitDefaultValue = true means a zero DataTypeId and a false IsPhysical are still written.
    /// </summary>
    [DataContract(Name = "DataType")]
    public class DataType : IValidatableObject
    {
        /// <summary>
        /// For deserializers only. A new instance has DataTypeId 0, IsPhysical false and null Code
        /// and Name.
        /// </summary>
        [JsonConstructorAttribute]
        protected DataType() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DataType" /> class.
        /// </summary>
        /// <param name="dataTypeId">dataTypeId (required).</param>
        /// <param name="dtBeg">dtBeg (required).</param>
        /// <param name="dtEnd">dtEnd (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="isPhysical">isPhysical (required).</param>
        public DataType(int dataTypeId, DateOnly dtBeg, DateOnly dtEnd, string code, string name, bool isPhysical)
        {
            // Values are stored unchecked, with no ordering rule between DtBeg and DtEnd.
            DataTypeId = dataTypeId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
            IsPhysical = isPhysical;
        }

        /// <summary>
        /// Gets or Sets DataTypeId
        /// </summary>
        [DataMember(Name = "dataTypeId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTypeId { get; set; }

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
        /// Gets or Sets IsPhysical
        /// </summary>
        [DataMember(Name = "isPhysical", IsRequired = true, EmitDefaultValue = true)]
        public bool IsPhysical { get; set; }


        /// <summary>
        /// Never yields a result, so validation of a DataType always passes.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
