using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.Organizations.Common.Model
{
    /// <summary>
    /// CabinetShort
    /// </summary>
    [DataContract(Name = "CabinetShort")]
    public class CabinetShort : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CabinetShort" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CabinetShort() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CabinetShort" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="name">name (required).</param>
        /// <param name="number">number (required).</param>
        /// <param name="floor">floor.</param>
        /// <param name="note">note.</param>
        public CabinetShort(int id, string name, string number, int? floor, string note)
        {
            // Number is a required string, separate from the int Id. Floor is nullable: null means
            // no floor was given and is omitted from DataContract output. Floor 0 or a negative
            // floor is still written.
            Id = id;
            Name = name;
            Number = number;
            Floor = floor;
            Note = note;
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>Идентификатор</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        /// <value>Наименование</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Номер
        /// </summary>
        /// <value>Номер</value>
        [DataMember(Name = "number", IsRequired = true, EmitDefaultValue = true)]
        public string Number { get; set; }

        /// <summary>
        /// Этаж расположения в многоэтажном здании
        /// </summary>
        /// <value>Этаж расположения в многоэтажном здании</value>
        [DataMember(Name = "floor", EmitDefaultValue = false)]
        public int? Floor { get; set; }

        /// <summary>
        /// Примечания
        /// </summary>
        /// <value>Примечания</value>
        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so Floor, Number and Name are not checked for range or length. A
            // null Name or Number passes this method.
            yield break;
        }
    }
}
