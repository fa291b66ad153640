using DataModels.Sytadex;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{
    /// <summary>
    /// Write-side form of EquipmentServiceContract, with the same wire names and required flags but
    /// without id and guid. When a field is added to one, keep the other in step, since they share
    /// field names.
    /// </summary>
    [DataContract(Name = "EquipmentServiceContractSave")]
    public class EquipmentServiceContractSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentServiceContractSave" /> class.
        /// </summary>
        /// <param name="begin">begin (required).</param>
        /// <param name="end">end (required).</param>
        /// <param name="dtContract">dtContract (required).</param>
        /// <param name="contractNumber">contractNumber (required).</param>
        /// <param name="contractPerson">contractPerson (required).</param>
        /// <param name="phone">phone (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="inn">inn.</param>
        /// <param name="ogrn">ogrn.</param>
        /// <param name="note">note.</param>
        [JsonConstructor]
        protected EquipmentServiceContractSave() { }
        /// <summary>
        /// With no arguments every member takes its default; for example begin, end and dtContract
        /// all become 0001-01-01 and the strings null.
        /// </summary>
        public EquipmentServiceContractSave(DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly dtContract = default(DateOnly), string contractNumber = default(string), string contractPerson = default(string), string phone = default(string), string name = default(string), string inn = default(string), string ogrn = default(string), string note = default(string))
        {
            // Begin, End and DtContract are non-nullable DateOnly with EmitDefaultValue = true, so
            // they are always written, even at their default.
            this.Begin = begin;
            this.End = end;
            this.DtContract = dtContract;
            this.ContractNumber = contractNumber;
            this.ContractPerson = contractPerson;
            this.Phone = phone;
            this.Name = name;
            // Optional members; when null they are left out of the output entirely.
            this.Inn = inn;
            this.Ogrn = ogrn;
            this.Note = note;
        }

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
        /// Gets or Sets DtContract
        /// </summary>
        [DataMember(Name = "dtContract", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtContract { get; set; }

        /// <summary>
        /// Gets or Sets ContractNumber
        /// </summary>
        [DataMember(Name = "contractNumber", IsRequired = true, EmitDefaultValue = true)]
        public string ContractNumber { get; set; }

        /// <summary>
        /// Gets or Sets ContractPerson
        /// </summary>
        [DataMember(Name = "contractPerson", IsRequired = true, EmitDefaultValue = true)]
        public string ContractPerson { get; set; }

        /// <summary>
        /// Gets or Sets Phone
        /// </summary>
        [DataMember(Name = "phone", IsRequired = true, EmitDefaultValue = true)]
        public string Phone { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Inn
        /// </summary>
        [DataMember(Name = "inn", EmitDefaultValue = false)]
        public string Inn { get; set; }

        /// <summary>
        /// Gets or Sets Ogrn
        /// </summary>
        [DataMember(Name = "ogrn", EmitDefaultValue = false)]
        public string Ogrn { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks run here, so an empty contractNumber or phone is accepted by validation.
            yield break;
        }
    }
}
