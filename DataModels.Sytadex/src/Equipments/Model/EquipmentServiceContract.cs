using DataModels.Sytadex;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model
{
    /// <summary>
    /// Service contract linked to a piece of equipment, as returned by the service.
    /// EquipmentServiceContractSave has the same field names and flags without id and guid.
    /// </summary>
    [DataContract(Name = "EquipmentServiceContract")]
    public class EquipmentServiceContract : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentServiceContract" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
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
        protected EquipmentServiceContract() { }
        /// <summary>
        /// All arguments are optional: id becomes 0, the strings null and the dates 0001-01-01.
        /// Because id is required with EmitDefaultValue = true, an object built without it still
        /// serializes id as 0.
        /// </summary>
        public EquipmentServiceContract(int id = default(int), Guid guid = default(Guid), DateOnly begin = default(DateOnly), DateOnly end = default(DateOnly), DateOnly dtContract = default(DateOnly), string contractNumber = default(string), string contractPerson = default(string), string phone = default(string), string name = default(string), string inn = default(string), string ogrn = default(string), string note = default(string))
        {
            // Id and Guid are value types, so after construction a value that was never supplied
            // cannot be told apart from its default.
            this.Id = id;
            this.Guid = guid;
            this.Begin = begin;
            this.End = end;
            this.DtContract = dtContract;
            this.ContractNumber = contractNumber;
            this.ContractPerson = contractPerson;
            this.Phone = phone;
            this.Name = name;
            // Inn, Ogrn and Note are the only optional members. When null they are dropped from
            // DataContract output rather than written as null.
            this.Inn = inn;
            this.Ogrn = ogrn;
            this.Note = note;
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
            // Yields nothing. Unlike Accreditation and Certificate, this read model sets no
            // minimum for Id, so Id 0 passes validation.
            yield break;
        }
    }
}
