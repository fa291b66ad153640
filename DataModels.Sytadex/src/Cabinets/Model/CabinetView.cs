using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Cabinets.Model
{
    /// <summary>
    /// CabinetView
    /// </summary>
    [DataContract(Name = "CabinetView")]
    public class CabinetView : IValidatableObject
    {
        /// <summary>
        /// Flat list row in which subdivision and department come as plain names rather than
        /// OrganizationUnitShort. IsActive is a stored flag, and nothing here derives it from
        /// dates.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected CabinetView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CabinetView" /> class.
        /// </summary>
        /// <param name="id">ID cabinet (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="subdivisionName">Подразделение (required).</param>
        /// <param name="departmentName">Отдел (required).</param>
        /// <param name="tsSync">timestamp of syncronization with external attendance and access.</param>
        /// <param name="floor">Floor.</param>
        /// <param name="cabinetName">Name (required).</param>
        /// <param name="isActive">true - is active (required).</param>
        public CabinetView(int id, Guid guid, string subdivisionName, string departmentName, DateTime? tsSync, int? floor, string cabinetName, bool isActive)
        {
            // Arguments are stored as given; CabinetName and the two unit names are not checked
            // for null.
            Id = id;
            Guid = guid;
            SubdivisionName = subdivisionName;
            DepartmentName = departmentName;
            CabinetName = cabinetName;
            // IsActive is a non-nullable bool written even when false, so an instance built by the
            // protected constructor and never set reports false.
            IsActive = isActive;
            TsSync = tsSync;
            Floor = floor;
        }

        /// <summary>
        /// ID cabinet
        /// </summary>
        /// <value>ID cabinet</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Подразделение
        /// </summary>
        /// <value>Подразделение</value>
        [DataMember(Name = "subdivisionName", IsRequired = true, EmitDefaultValue = true)]
        public string SubdivisionName { get; set; }

        /// <summary>
        /// Отдел
        /// </summary>
        /// <value>Отдел</value>
        [DataMember(Name = "departmentName", IsRequired = true, EmitDefaultValue = true)]
        public string DepartmentName { get; set; }
                    
        /// <summary>
        /// timestamp of syncronization with external attendance and access
        /// </summary>
        /// <value>timestamp of syncronization with external attendance and access</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

        /// <summary>
        /// Floor
        /// </summary>
        /// <value>Floor</value>
        [DataMember(Name = "floor", EmitDefaultValue = false)]
        public int? Floor { get; set; }
                    
        /// <summary>
        /// Name
        /// </summary>
        /// <value>Name</value>
        [DataMember(Name = "cabinetName", IsRequired = true, EmitDefaultValue = true)]
        public string CabinetName { get; set; }

        /// <summary>
        /// true - is active
        /// </summary>
        /// <value>true - is active</value>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Id (int) minimum
            if (Id < (int)0)
            {
                // Id 0 is accepted; only negative ids are reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Floor (int?) minimum
            if (Floor < (int?)1)
            {
                // A null Floor skips this check because the lifted comparison is false. Floor 0 is
                // reported; Floor 1 is not.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Floor, must be a value greater than or equal to 1.", new [] { "Floor" });
            }

            // The checks run only when the caller enumerates the result, and both may be reported
            // together.
            yield break;
        }
    }
}
