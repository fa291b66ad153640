using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{
    /// <summary>
    /// Request body for creating or updating an equipment entry. The DataMember Name strings are
    /// the field names the service sees, so renaming a C# property is harmless but editing a Name
    /// string changes the contract. Members marked IsRequired must be present when a
    /// DataContractSerializer reads this type, or it throws. The EmitDefaultValue = false members
    /// (document, note, tsSync, cabinetId) are left out of its output when null.
    /// </summary>
    [DataContract(Name = "EquipmentSave")]
    public class EquipmentSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentSave" /> class.
        /// </summary>
        /// <param name="name">name (required).</param>
        /// <param name="inventoryNumber">inventoryNumber (required).</param>
        /// <param name="dtManufacture">dtManufacture (required).</param>
        /// <param name="document">document.</param>
        /// <param name="manufacturer">manufacturer (required).</param>
        /// <param name="manufacturerCountry">manufacturerCountry (required).</param>
        /// <param name="factoryModel">factoryModel (required).</param>
        /// <param name="factoryNumber">factoryNumber (required).</param>
        /// <param name="isDigital">isDigital (required).</param>
        /// <param name="isMobile">isMobile (required).</param>
        /// <param name="note">note.</param>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="tsSync">tsSync.</param>
        /// <param name="cabinetId">cabinetId.</param>
        /// <param name="departmentId">departmentId (required).</param>
        /// <param name="equipmentTypeId">equipmentTypeId (required).</param>
        [JsonConstructor]
        protected EquipmentSave() { }
        /// <summary>
        /// Every parameter is optional, so an omitted argument keeps its default: null strings,
        /// false flags, 0 for departmentId and equipmentTypeId, and 0001-01-01 for the dates.
        /// Nothing here rejects those values, so a call passing only name still gives an object
        /// that serializes with departmentId 0.
        /// </summary>
        public EquipmentSave(string name = default(string), string inventoryNumber = default(string), DateOnly dtManufacture = default(DateOnly), string document = default(string), string manufacturer = default(string), string manufacturerCountry = default(string), string factoryModel = default(string), string factoryNumber = default(string), bool isDigital = default(bool), bool isMobile = default(bool), string note = default(string), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly? tsSync = default(DateOnly?), int? cabinetId = default(int?), int departmentId = default(int), int equipmentTypeId = default(int))
        {
            this.Name = name;
            this.InventoryNumber = inventoryNumber;
            this.DtManufacture = dtManufacture;
            this.Manufacturer = manufacturer;
            this.ManufacturerCountry = manufacturerCountry;
            this.FactoryModel = factoryModel;
            this.FactoryNumber = factoryNumber;
            this.IsDigital = isDigital;
            this.IsMobile = isMobile;
            this.Begin = begin;
            this.End = end;
            // DepartmentId and EquipmentTypeId are plain int, not nullable, so a missing id and 0
            // look the same once serialized. EmitDefaultValue = true writes the 0.
            this.DepartmentId = departmentId;
            this.EquipmentTypeId = equipmentTypeId;
            this.Document = document;
            this.Note = note;
            // TsSync and CabinetId are nullable, so null means absent and is omitted from
            // DataContract output, unlike the non-nullable ids above.
            this.TsSync = tsSync;
            this.CabinetId = cabinetId;
        }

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
        /// Gets or Sets DtManufacture
        /// </summary>
        [DataMember(Name = "dtManufacture", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtManufacture { get; set; }

        /// <summary>
        /// Gets or Sets Document
        /// </summary>
        [DataMember(Name = "document", EmitDefaultValue = false)]
        public string Document { get; set; }

        /// <summary>
        /// Gets or Sets Manufacturer
        /// </summary>
        [DataMember(Name = "manufacturer", IsRequired = true, EmitDefaultValue = true)]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or Sets ManufacturerCountry
        /// </summary>
        [DataMember(Name = "manufacturerCountry", IsRequired = true, EmitDefaultValue = true)]
        public string ManufacturerCountry { get; set; }

        /// <summary>
        /// Gets or Sets FactoryModel
        /// </summary>
        [DataMember(Name = "factoryModel", IsRequired = true, EmitDefaultValue = true)]
        public string FactoryModel { get; set; }

        /// <summary>
        /// Gets or Sets FactoryNumber
        /// </summary>
        [DataMember(Name = "factoryNumber", IsRequired = true, EmitDefaultValue = true)]
        public string FactoryNumber { get; set; }

        /// <summary>
        /// Gets or Sets IsDigital
        /// </summary>
        [DataMember(Name = "isDigital", IsRequired = true, EmitDefaultValue = true)]
        public bool IsDigital { get; set; }

        /// <summary>
        /// Gets or Sets IsMobile
        /// </summary>
        [DataMember(Name = "isMobile", IsRequired = true, EmitDefaultValue = true)]
        public bool IsMobile { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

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
        /// Gets or Sets CabinetId
        /// </summary>
        [DataMember(Name = "cabinetId", EmitDefaultValue = false)]
        public int? CabinetId { get; set; }

        /// <summary>
        /// Gets or Sets DepartmentId
        /// </summary>
        [DataMember(Name = "departmentId", IsRequired = true, EmitDefaultValue = true)]
        public int DepartmentId { get; set; }

        /// <summary>
        /// Gets or Sets EquipmentTypeId
        /// </summary>
        [DataMember(Name = "equipmentTypeId", IsRequired = true, EmitDefaultValue = true)]
        public int EquipmentTypeId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so a validation pass over this type always succeeds. The required
            // flags are checked only by IsRequired when a DataContractSerializer reads the type.
            yield break;
        }
    }
}
