using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.Organizations.Common.Model
{
    /// <summary>
    /// DocumentTypeShort
    /// </summary>
    [DataContract(Name = "DocumentTypeShort")]
    public class DocumentTypeShort : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTypeShort" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentTypeShort() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTypeShort" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="templateSeries">templateSeries.</param>
        /// <param name="templateNumber">templateNumber.</param>
        public DocumentTypeShort(int id, Guid guid, string code, string name, string templateSeries, string templateNumber)
        {
            // Code and Name are required, while TemplateSeries and TemplateNumber are optional. A
            // null template value is left out of DataContract output because EmitDefaultValue is
            // false. Required members are always written.
            Id = id;
            Guid = guid;
            Code = code;
            Name = name;
            TemplateSeries = templateSeries;
            // TemplateSeries and TemplateNumber are independent fields, and either may be set
            // without the other.
            TemplateNumber = templateNumber;
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>Идентификатор</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Глобал идентификатор
        /// </summary>
        /// <value>Глобал идентификатор</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        /// <value>Код</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        /// <value>Наименование</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Серия бланка
        /// </summary>
        /// <value>Серия бланка</value>
        [DataMember(Name = "templateSeries", EmitDefaultValue = false)]
        public string TemplateSeries { get; set; }

        /// <summary>
        /// Номер бланка
        /// </summary>
        /// <value>Номер бланка</value>
        [DataMember(Name = "templateNumber", EmitDefaultValue = false)]
        public string TemplateNumber { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results. Unlike ResourceServiceView, this type does not reject a negative
            // Id, and no string length is checked, so a null Code or Name also passes.
            yield break;
        }
    }
}
