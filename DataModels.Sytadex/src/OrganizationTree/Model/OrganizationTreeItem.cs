using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.OrganizationTree.Model
{
    /// <summary>
    /// OrganizationTreeItem
    /// </summary>
    [DataContract(Name = "OrganizationTreeItem")]
    public class OrganizationTreeItem : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationTreeItem" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected OrganizationTreeItem() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationTreeItem" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="level">level (required).</param>
        /// <param name="isActive">isActive (required).</param>
        /// <param name="isExpandable">isExpandable (required).</param>
        /// <param name="parentId">parentId (nullable).</param>
        public OrganizationTreeItem(int id, string name, int level, bool isActive, bool isExpandable, int? parentId)
        {
            // Values are stored as sent. Level, ParentId and IsExpandable are independent fields,
            // and this type enforces no consistency between them or any range on Id or Level.
            Id = id;
            Name = name;
            Level = level;
            IsActive = isActive;
            IsExpandable = isExpandable;
            // ParentId is nullable. A null value is omitted from DataContract output, but a
            // ParentId of 0 is still written, because only null is the default of int?.
            ParentId = parentId;
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>Идентификатор</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Наименование организации
        /// </summary>
        /// <value>Наименование организации</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Уровень организации
        /// </summary>
        /// <value>Уровень организации</value>
        [DataMember(Name = "level", IsRequired = true, EmitDefaultValue = true)]
        public int Level { get; set; }

        /// <summary>
        /// Статус организации A - Активная | S - Неактивная
        /// </summary>
        /// <value>Статус организации A - Активная | S - Неактивная</value>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Признак наличия дочерних элементов у организации
        /// </summary>
        /// <value>Признак наличия дочерних элементов у организации</value>
        [DataMember(Name = "isExpandable", IsRequired = true, EmitDefaultValue = true)]
        public bool IsExpandable { get; set; }

        /// <summary>
        /// Parent organization unit id
        /// </summary>
        /// <value>Parent organization unit id</value>
        [DataMember(Name = "parentId", EmitDefaultValue = false)]
        public int? ParentId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results. The status is carried as a bool, so the A and S codes named in
            // the IsActive comment never appear on this type.
            yield break;
        }
    }
}
