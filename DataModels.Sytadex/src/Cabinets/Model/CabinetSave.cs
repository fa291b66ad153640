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
    /// CabinetSave
    /// </summary>
    [DataContract(Name = "CabinetSave")]
    public class CabinetSave : IValidatableObject
    {
        /// <summary>
        /// Input for creating or changing a cabinet. It names its department only by DepartmentId
        /// and carries no organisation or subdivision. The protected constructor leaves
        /// DepartmentId at 0.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected CabinetSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CabinetSave" /> class.
        /// </summary>
        /// <param name="departmentId">ID department (required).</param>
        /// <param name="oid">OID code.</param>
        /// <param name="begin">Begin active (required).</param>
        /// <param name="end">End active (required).</param>
        /// <param name="tsSync">timestamp of syncronization with external attendance and access.</param>
        /// <param name="number">Number (required).</param>
        /// <param name="floor">Floor.</param>
        /// <param name="name">Name.</param>
        /// <param name="note">Note.</param>
        public CabinetSave(int departmentId, string oid, DateOnly begin, DateOnly end, DateTime? tsSync, string number, int? floor, string name, string note)
        {
            // Nothing is checked here, and Validate never looks at DepartmentId, so 0 or a
            // negative id passes through. A null Number is kept even though the contract marks it
            // required.
            DepartmentId = departmentId;
            Begin = begin;
            End = end;
            Number = number;
            Oid = oid;
            TsSync = tsSync;
            // Null means no floor is given, and EmitDefaultValue false then leaves the key out
            // when written.
            Floor = floor;
            Name = name;
            Note = note;
        }

        /// <summary>
        /// ID department
        /// </summary>
        /// <value>ID department</value>
        [DataMember(Name = "departmentId", IsRequired = true, EmitDefaultValue = true)]
        public int DepartmentId { get; set; }

        /// <summary>
        /// OID code
        /// </summary>
        /// <value>OID code</value>
        [DataMember(Name = "oid", EmitDefaultValue = false)]
        public string Oid { get; set; }
                    
        /// <summary>
        /// Begin active
        /// </summary>
        /// <value>Begin active</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }
                    
        /// <summary>
        /// End active
        /// </summary>
        /// <value>End active</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// timestamp of syncronization with external attendance and access
        /// </summary>
        /// <value>timestamp of syncronization with external attendance and access</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

        /// <summary>
        /// Number
        /// </summary>
        /// <value>Number</value>
        [DataMember(Name = "number", IsRequired = true, EmitDefaultValue = true)]
        public string Number { get; set; }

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
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
                    
        /// <summary>
        /// Note
        /// </summary>
        /// <value>Note</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Floor (int?) minimum
            if (Floor < (int?)1)
            {
                // Only Floor is checked. Null passes because null < 1 is false, while 0 or any
                // negative floor yields this result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Floor, must be a value greater than or equal to 1.", new [] { "Floor" });
            }

            // Returns an empty sequence for any input whose floor is null or 1 or more.
            yield break;
        }
    }
}
