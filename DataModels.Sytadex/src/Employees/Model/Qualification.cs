using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Read model for one qualification, with speciality and category as nested references plus the
    /// validity period. Every member is required and is written even when null or default.
    /// </summary>
    [DataContract(Name = "Qualification")]
    public class Qualification : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Qualification" /> class.
        /// </summary>
        [JsonConstructor]
        protected Qualification() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Qualification" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи (required).</param>
        /// <param name="guid">GUID записи (required).</param>
        /// <param name="speciality">speciality (required).</param>
        /// <param name="category">category (required).</param>
        /// <param name="begin">Дата начала действия записи (required).</param>
        /// <param name="end">Дата окончания действия записи (required).</param>
        /// <param name="isActive">Признак активности записи (required).</param>
        public Qualification(int id, Guid guid, DataModels.Sytadex.Common.Model.BaseGuidNameCode speciality, DataModels.Sytadex.Common.Model.BaseGuidNameCode category, DateOnly begin, DateOnly end, bool isActive)
        {
            this.Id = id;
            this.Guid = guid;
            this.Speciality = speciality;
            this.Category = category;
            // Begin and End are stored as given, with no ordering enforced. IsActive is supplied
            // by the caller rather than computed from these dates.
            this.Begin = begin;
            this.End = end;
            this.IsActive = isActive;
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        /// <value>Идентификатор записи</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// GUID записи
        /// </summary>
        /// <value>GUID записи</value>
        [DataMember(Name = "guid", IsRequired = true, EmitDefaultValue = true)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or Sets Speciality
        /// </summary>
        [DataMember(Name = "speciality", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Speciality { get; set; }

        /// <summary>
        /// Gets or Sets Category
        /// </summary>
        [DataMember(Name = "category", IsRequired = true, EmitDefaultValue = true)]
        public DataModels.Sytadex.Common.Model.BaseGuidNameCode Category { get; set; }

        /// <summary>
        /// Дата начала действия записи
        /// </summary>
        /// <value>Дата начала действия записи</value>
        [DataMember(Name = "begin", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly Begin { get; set; }

        /// <summary>
        /// Дата окончания действия записи
        /// </summary>
        /// <value>Дата окончания действия записи</value>
        [DataMember(Name = "end", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly End { get; set; }

        /// <summary>
        /// Признак активности записи
        /// </summary>
        /// <value>Признак активности записи</value>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is validated, so this yields no results.
            yield break;
        }
    }

}
