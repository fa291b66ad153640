using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Attribute.Model
{
    /// <summary>
    /// Represents Attribute
    /// </summary>
    [DataContract(Name = "AttributeShort")]
    public class AttributeShort : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeShort" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="isParent">isParent.</param>
        /// <param name="groupId">groupId.</param>
        /// <param name="dataEnum">dataEnum.</param>
        /// <param name="defaultValue">defaultValue.</param>
        /// <param name="templateValue">templateValue.</param>
        [System.Text.Json.Serialization.JsonConstructor]
        protected AttributeShort () { }
        /// <summary>
        /// Every parameter has a default, so a bare call gives Id 0 and a null Name even though
        /// both are required. The protected parameterless constructor above is the one marked for
        /// System.Text.Json, and members are then set through their setters.
        /// </summary>
        public AttributeShort(int id = default(int), string name = default(string), bool? isParent = default(bool?), int? groupId = default(int?), AttributeShortDataEnum dataEnum = default(AttributeShortDataEnum), string defaultValue = default(string), string templateValue = default(string))
        {
            Id = id;
            Name = name;
            // IsParent has EmitDefaultValue true, so a null is written out. GroupId, DataEnum,
            // DefaultValue and TemplateValue are left out of the output when null.
            IsParent = isParent;
            // GroupId is omitted only when null. A value of 0 is still written.
            GroupId = groupId;
            DataEnum = dataEnum;
            DefaultValue = defaultValue;
            TemplateValue = templateValue;
        }
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets IsParent
        /// </summary>
        [DataMember(Name = "isParent", EmitDefaultValue = true)]
        public bool? IsParent { get; set; }

        /// <summary>
        /// Gets or Sets GroupId
        /// </summary>
        [DataMember(Name = "groupId", EmitDefaultValue = false)]
        public int? GroupId { get; set; }

        /// <summary>
        /// Gets or Sets DataEnum
        /// </summary>
        [DataMember(Name = "dataEnum", EmitDefaultValue = false)]
        public AttributeShortDataEnum DataEnum { get; set; }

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
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing, so Validator accepts an instance with Id 0 or a null Name. No
            // [Required] attributes exist on these members.
            yield break;
        }
    }
}
