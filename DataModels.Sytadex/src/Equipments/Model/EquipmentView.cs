using DataModels.Sytadex;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{
    /// <summary>
    /// Summary row for an equipment list; items of EquipmentViewList.Content are of this type.
    /// Unlike EquipmentSave, it holds resolved names (equipmentTypeName, departmentName,
    /// organizationName) instead of ids, adds isActive, and has no field such as
    /// manufacturerCountry.
    /// </summary>
    [DataContract(Name = "EquipmentView")]
    public class EquipmentView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentView" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="inventoryNumber">inventoryNumber (required).</param>
        /// <param name="factoryModel">factoryModel (required).</param>
        /// <param name="manufacturer">manufacturer (required).</param>
        /// <param name="equipmentTypeName">equipmentTypeName (required).</param>
        /// <param name="departmentName">departmentName (required).</param>
        /// <param name="organizationName">organizationName (required).</param>
        /// <param name="isActive">isActive (required).</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="tsSync">tsSync.</param>
        [JsonConstructor]
        protected EquipmentView() { }
        /// <summary>
        /// Parameters map one to one onto members. Any that are left out take their default, so
        /// isActive becomes false and tsSync null.
        /// </summary>
        public EquipmentView(int id = default(int), Guid guid = default(Guid), string name = default(string), string inventoryNumber = default(string), string factoryModel = default(string), string manufacturer = default(string), string equipmentTypeName = default(string), string departmentName = default(string), string organizationName = default(string), bool isActive = default(bool), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly? tsSync = default(DateOnly?))
        {
            this.Id = id;
            this.Guid = guid;
            this.Name = name;
            this.InventoryNumber = inventoryNumber;
            this.FactoryModel = factoryModel;
            this.Manufacturer = manufacturer;
            // These three are display names, not keys. This type carries no department or
            // equipment type id that could be sent back in an EquipmentSave.
            this.EquipmentTypeName = equipmentTypeName;
            this.DepartmentName = departmentName;
            this.OrganizationName = organizationName;
            // IsActive is a plain bool with EmitDefaultValue = true, so false is always written
            // rather than omitted.
            this.IsActive = isActive;
            this.Begin = begin;
            this.End = end;
            // TsSync is the only optional member here; null means absent and is not emitted.
            this.TsSync = tsSync;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets InventoryNumber
        /// </summary>
        [DataMember(Name = "inventoryNumber", IsRequired = true, EmitDefaultValue = true)]
        public string InventoryNumber { get; set; }

        /// <summary>
        /// Gets or Sets FactoryModel
        /// </summary>
        [DataMember(Name = "factoryModel", IsRequired = true, EmitDefaultValue = true)]
        public string FactoryModel { get; set; }

        /// <summary>
        /// Gets or Sets Manufacturer
        /// </summary>
        [DataMember(Name = "manufacturer", IsRequired = true, EmitDefaultValue = true)]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or Sets EquipmentTypeName
        /// </summary>
        [DataMember(Name = "equipmentTypeName", IsRequired = true, EmitDefaultValue = true)]
        public string EquipmentTypeName { get; set; }

        /// <summary>
        /// Gets or Sets DepartmentName
        /// </summary>
        [DataMember(Name = "departmentName", IsRequired = true, EmitDefaultValue = true)]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Gets or Sets OrganizationName
        /// </summary>
        [DataMember(Name = "organizationName", IsRequired = true, EmitDefaultValue = true)]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or Sets IsActive
        /// </summary>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or Sets Begin
        /// </summary>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Gets or Sets End
        /// </summary>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Gets or Sets TsSync
        /// </summary>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateOnly? TsSync { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so Id 0 or an empty name still validates.
            yield break;
        }
    }
}
