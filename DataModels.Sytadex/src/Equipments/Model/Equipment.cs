using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{ 
    /// <summary>
    /// Data contract for one equipment item. Cabinet, Document, Note and TsSync are optional and
    /// omitted from data-contract output when null. Every other member is required and always
    /// written, so a zero Id or an empty Guid is still emitted.
    /// </summary>
    [DataContract(Name = "Equipment")]
    public class Equipment : IValidatableObject
    {
        /// <summary>
        /// For deserializers. Strings and nested objects (Cabinet, EquipmentType, Organization,
        /// Subdivision, Department) stay null until filled, Id is 0 and Guid is Guid.Empty.
        /// </summary>
        [JsonConstructorAttribute]
        protected Equipment() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Equipment" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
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
        /// <param name="cabinet">cabinet.</param>
        /// <param name="equipmentType">equipmentType (required).</param>
        /// <param name="organization">organization (required).</param>
        /// <param name="subdivision">subdivision (required).</param>
        /// <param name="department">department (required).</param>
        public Equipment(int id, Guid guid, string name, string inventoryNumber, DateOnly dtManufacture, string document, string manufacturer, string manufacturerCountry, string factoryModel, string factoryNumber, bool isDigital, bool isMobile, string note, DateOnly begin, DateOnly end, DateOnly? tsSync, CabinetShort cabinet, BaseGuidNameCode equipmentType, OrganizationUnitShort organization, OrganizationUnitShort subdivision, OrganizationUnitShort department)
        {
            // Values are copied without checks. A null passed for a required reference is kept,
            // and Begin is compared with neither End nor DtManufacture.
            Id = id;
            Guid = guid;
            Name = name;
            InventoryNumber = inventoryNumber;
            DtManufacture = dtManufacture;
            Manufacturer = manufacturer;
            ManufacturerCountry = manufacturerCountry;
            FactoryModel = factoryModel;
            FactoryNumber = factoryNumber;
            IsDigital = isDigital;
            IsMobile = isMobile;
            Begin = begin;
            End = end;
            EquipmentType = equipmentType;
            Organization = organization;
            Subdivision = subdivision;
            Department = department;
            // Optional arguments are assigned last. The grouping has no effect on the result.
            Document = document;
            Note = note;
            // TsSync holds a date without a time of day. Null leaves it out of data-contract
            // output.
            TsSync = tsSync;
            Cabinet = cabinet;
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
        /// Gets or Sets Cabinet
        /// </summary>
        [DataMember(Name = "cabinet", EmitDefaultValue = false)]
        public CabinetShort Cabinet { get; set; }

        /// <summary>
        /// Gets or Sets EquipmentType
        /// </summary>
        [DataMember(Name = "equipmentType", IsRequired = true, EmitDefaultValue = true)]
        public BaseGuidNameCode EquipmentType { get; set; }

        /// <summary>
        /// Gets or Sets Organization
        /// </summary>
        [DataMember(Name = "organization", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Organization { get; set; }

        /// <summary>
        /// Gets or Sets Subdivision
        /// </summary>
        [DataMember(Name = "subdivision", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Subdivision { get; set; }

        /// <summary>
        /// Gets or Sets Department
        /// </summary>
        [DataMember(Name = "department", IsRequired = true, EmitDefaultValue = true)]
        public OrganizationUnitShort Department { get; set; }


        /// <summary>
        /// Always returns no results, so required references left null still pass validation.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          yield break;
        }
    }
}
