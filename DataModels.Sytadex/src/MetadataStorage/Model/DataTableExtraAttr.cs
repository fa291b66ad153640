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
    /// Data contract linking a data table to an extra attribute over the DtBeg to DtEnd span.
    /// Data-contract serializers read the DataMember names below, while System.Text.Json ignores
    /// these attributes.
    /// </summary>
    [DataContract(Name = "DataTableExtraAttr")]
    public class DataTableExtraAttr : IValidatableObject
    {
        /// <summary>
        /// Parameterless constructor for deserializers. Ints start at 0, dates at DateOnly.MinValue
        /// and strings at null until the serializer fills them.
        /// </summary>
        [JsonConstructorAttribute]
        protected DataTableExtraAttr() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DataTableExtraAttr" /> class.
        /// </summary>
        /// <param name="dataTableExtraAttrId">dataTableExtraAttrId (required).</param>
        /// <param name="dataTableId">dataTableId (required).</param>
        /// <param name="extraAttrId">extraAttrId (required).</param>
        /// <param name="dtBeg">dtBeg (required).</param>
        /// <param name="dtEnd">dtEnd (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="appPermissionCode">appPermissionCode (required).</param>
        public DataTableExtraAttr(int dataTableExtraAttrId, int dataTableId, int extraAttrId, DateOnly dtBeg, DateOnly dtEnd, string code, string name, string appPermissionCode)
        {
            // Arguments are copied as given. Nothing checks that strings are non-null or that
            // DtBeg falls on or before DtEnd.
            DataTableExtraAttrId = dataTableExtraAttrId;
            DataTableId = dataTableId;
            ExtraAttrId = extraAttrId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
            AppPermissionCode = appPermissionCode;
        }

        /// <summary>
        /// Gets or Sets DataTableExtraAttrId
        /// </summary>
        [DataMember(Name = "dataTableExtraAttrId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableExtraAttrId { get; set; }

        /// <summary>
        /// Gets or Sets DataTableId
        /// </summary>
        [DataMember(Name = "dataTableId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTableId { get; set; }

        /// <summary>
        /// Gets or Sets ExtraAttrId
        /// </summary>
        [DataMember(Name = "extraAttrId", IsRequired = true, EmitDefaultValue = true)]
        public int ExtraAttrId { get; set; }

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
        /// Gets or Sets AppPermissionCode
        /// </summary>
        [DataMember(Name = "appPermissionCode", IsRequired = true, EmitDefaultValue = true)]
        public string AppPermissionCode { get; set; }


        /// <summary>
        /// Always yields no results, so attribute-based validation accepts any instance; IsRequired
        /// is enforced only by serializers that honour it. As an explicit implementation it is
        /// reachable only through an IValidatableObject reference.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
