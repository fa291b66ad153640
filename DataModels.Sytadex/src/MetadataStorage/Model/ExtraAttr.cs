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
    /// Data contract for one extra attribute in a group. Members marked EmitDefaultValue = false
    /// (ExtraAttrParentId, DataEnumId, DefaultValue, TemplateValue, Description) are left out of
    /// data-contract output when null rather than written as null.
    /// </summary>
    [DataContract(Name = "ExtraAttr")]
    public class ExtraAttr : IValidatableObject
    {
        /// <summary>
        /// For deserializers. Optional members absent from the input remain null.
        /// </summary>
        [JsonConstructorAttribute]
        protected ExtraAttr() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtraAttr" /> class.
        /// </summary>
        /// <param name="extraAttrId">extraAttrId (required).</param>
        /// <param name="extraAttrParentId">extraAttrParentId.</param>
        /// <param name="extraAttrGroupId">extraAttrGroupId (required).</param>
        /// <param name="dataTypeId">dataTypeId (required).</param>
        /// <param name="dataEnumId">dataEnumId.</param>
        /// <param name="dtBeg">dtBeg (required).</param>
        /// <param name="dtEnd">dtEnd (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="isSetting">isSetting (required).</param>
        /// <param name="isUnique">isUnique (required).</param>
        /// <param name="isMandatory">isMandatory (required).</param>
        /// <param name="defaultValue">defaultValue.</param>
        /// <param name="templateValue">templateValue.</param>
        /// <param name="description">description.</param>
        public ExtraAttr(int extraAttrId, int? extraAttrParentId, int extraAttrGroupId, int dataTypeId, int? dataEnumId, DateOnly dtBeg, DateOnly dtEnd, string code, string name, string title, bool isSetting, bool isUnique, bool isMandatory, string defaultValue, string templateValue, string description)
        {
            // Required members are assigned first and optional ones after. The order has no effect
            // because every setter is a plain store.
            ExtraAttrId = extraAttrId;
            ExtraAttrGroupId = extraAttrGroupId;
            DataTypeId = dataTypeId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
            Title = title;
            IsSetting = isSetting;
            IsUnique = isUnique;
            IsMandatory = isMandatory;
            // The default of int? is null, not 0, so passing null omits extraAttrParentId from
            // data-contract output while 0 is written as a value. The same holds for dataEnumId.
            ExtraAttrParentId = extraAttrParentId;
            DataEnumId = dataEnumId;
            // For these strings only null is the default. An empty string is still written, and
            // only null is omitted.
            DefaultValue = defaultValue;
            TemplateValue = templateValue;
            Description = description;
        }

        /// <summary>
        /// Gets or Sets ExtraAttrId
        /// </summary>
        [DataMember(Name = "extraAttrId", IsRequired = true, EmitDefaultValue = true)]
        public int ExtraAttrId { get; set; }

        /// <summary>
        /// Gets or Sets ExtraAttrParentId
        /// </summary>
        [DataMember(Name = "extraAttrParentId", EmitDefaultValue = false)]
        public int? ExtraAttrParentId { get; set; }

        /// <summary>
        /// Gets or Sets ExtraAttrGroupId
        /// </summary>
        [DataMember(Name = "extraAttrGroupId", IsRequired = true, EmitDefaultValue = true)]
        public int ExtraAttrGroupId { get; set; }

        /// <summary>
        /// Gets or Sets DataTypeId
        /// </summary>
        [DataMember(Name = "dataTypeId", IsRequired = true, EmitDefaultValue = true)]
        public int DataTypeId { get; set; }

        /// <summary>
        /// Gets or Sets DataEnumId
        /// </summary>
        [DataMember(Name = "dataEnumId", EmitDefaultValue = false)]
        public int? DataEnumId { get; set; }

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
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets IsSetting
        /// </summary>
        [DataMember(Name = "isSetting", IsRequired = true, EmitDefaultValue = true)]
        public bool IsSetting { get; set; }

        /// <summary>
        /// Gets or Sets IsUnique
        /// </summary>
        [DataMember(Name = "isUnique", IsRequired = true, EmitDefaultValue = true)]
        public bool IsUnique { get; set; }

        /// <summary>
        /// Gets or Sets IsMandatory
        /// </summary>
        [DataMember(Name = "isMandatory", IsRequired = true, EmitDefaultValue = true)]
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [DataMember(Name = "defaultValue", EmitDefaultValue = false)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or Sets TemplateValue
        /// </summary>
        [DataMember(Name = "templateValue", EmitDefaultValue = false)]
        public string TemplateValue { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }


        /// <summary>
        /// Always returns an empty sequence. Nothing here relates DefaultValue or TemplateValue to
        /// DataTypeId, DataEnumId, IsUnique or IsMandatory.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
