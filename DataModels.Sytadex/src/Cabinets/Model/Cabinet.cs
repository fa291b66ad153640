using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Cabinets.Model
{
    /// <summary>
    /// Cabinet
    /// </summary>
    [DataContract(Name = "Cabinet")]
    public class Cabinet : IValidatableObject
    {
        /// <summary>
        /// The protected parameterless constructor leaves every property at its default (Id 0,
        /// empty Guid, null references, DateOnly.MinValue), and a serializer then fills them
        /// through the public setters. System.Text.Json reads this attribute but not the DataMember
        /// names and IsRequired flags below; only DataContract-aware serializers such as
        /// Newtonsoft.Json read those.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        protected Cabinet() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cabinet" /> class.
        /// </summary>
        /// <param name="id">ID cabinet (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="organization">organization (required).</param>
        /// <param name="subdivision">subdivision (required).</param>
        /// <param name="department">department (required).</param>
        /// <param name="oid">OID code.</param>
        /// <param name="begin">Begin active (required).</param>
        /// <param name="end">End active (required).</param>
        /// <param name="tsSync">timestamp of syncronization with external attendance and access.</param>
        /// <param name="number">Number (required).</param>
        /// <param name="floor">Floor.</param>
        /// <param name="name">Name.</param>
        /// <param name="note">Note.</param>
        public Cabinet(int id, Guid guid, OrganizationUnitShort organization, OrganizationUnitShort subdivision, OrganizationUnitShort department, string oid, DateOnly begin, DateOnly end, DateTime? tsSync, string number, int? floor, string name, string note)
        {
            // No argument is checked here, so parameters marked required may still be null. The Id
            // and Floor limits apply only when Validate is enumerated.
            Id = id;
            Guid = guid;
            Organization = organization;
            Subdivision = subdivision;
            Department = department;
            Begin = begin;
            End = end;
            Number = number;
            Oid = oid;
            TsSync = tsSync;
            // A null floor stays null rather than becoming 0, so it is left out of output and
            // skips the minimum check.
            Floor = floor;
            Name = name;
            Note = note;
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
            // Id (int) minimum
            if (Id < (int)0)
            {
                // Zero is accepted as an Id; only negative values are reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new [] { "Id" });
            }

            // Floor (int?) minimum
            if (Floor < (int?)1)
            {
                // The lifted comparison is false when Floor is null, so an unset floor passes.
                // Floor 0 or -1 yields this result; Floor 1 does not.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Floor, must be a value greater than or equal to 1.", new [] { "Floor" });
            }

            // The body is an iterator that runs only when enumerated. A cabinet with Id -1 and
            // Floor 0 yields two results from one pass.
            yield break;
        }
    }
}
