using DataModels.Sytadex.Common.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{
    /// <summary>
    /// Результат запроса API спиcка сущностей 
    /// </summary>
    [DataContract(Name = "EquipmentViewList")]
    public class EquipmentViewList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentViewList" /> class.
        /// </summary>
        /// <param name="content">Содержимое ответа с пагинацией (required).</param>
        /// <param name="page">Page.</param>
        [JsonConstructor]
        protected EquipmentViewList() { }
        /// <summary>
        /// Both arguments default to null. The list is stored by reference, so later changes to the
        /// caller's list show through Content.
        /// </summary>
        public EquipmentViewList(List<EquipmentView> content = default(List<EquipmentView>), Page page = default(Page))
        {
            this.Content = content;
            // Page is required with EmitDefaultValue = true, so a null Page is written out as null
            // rather than omitted.
            this.Page = page;
        }

        /// <summary>
        /// Содержимое ответа с пагинацией
        /// </summary>
        /// <value>Содержимое ответа с пагинацией</value>
        [DataMember(Name = "content", IsRequired = true, EmitDefaultValue = true)]
        public List<EquipmentView> Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", IsRequired = true, EmitDefaultValue = true)]
        public Page Page { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Items in Content are not validated from here; each EquipmentView must be checked on
            // its own.
            yield break;
        }
    }
}
