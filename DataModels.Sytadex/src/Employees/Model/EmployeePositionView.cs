using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataModels.Sytadex.Employees.Model
{ 
    /// <summary>
    /// Flattened read model of a position for lists. Related records appear as display names, and
    /// the active period is a single preformatted string. Every member except Rate and TsSync is
    /// required and is written even when null or default.
    /// </summary>
    [DataContract(Name = "EmployeePositionView")]
    public class EmployeePositionView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionView" /> class.
        /// </summary>
        [JsonConstructor]
        protected EmployeePositionView() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePositionView" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи (required).</param>
        /// <param name="guid">GUID записи (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="subdivisionName">subdivisionName (required).</param>
        /// <param name="departmentName">departmentName (required).</param>
        /// <param name="positionFrmrName">positionFrmrName (required).</param>
        /// <param name="specialityName">specialityName (required).</param>
        /// <param name="activityPeriod">activityPeriod (required).</param>
        /// <param name="assignmentName">assignmentName (required).</param>
        /// <param name="rate">Ставка.</param>
        /// <param name="tsSync">Время последней синхронизации записи с ФРМР.</param>
        /// <param name="isActive">Признак активности записи (required).</param>
        public EmployeePositionView(int id, Guid guid, string code, string subdivisionName, string departmentName, string positionFrmrName, string specialityName, string activityPeriod, string assignmentName, decimal? rate, DateTime? tsSync, bool isActive)
        {
            // Values are stored as given. ActivityPeriod is not derived from any dates here, and
            // IsActive is whatever the caller passes.
            this.Id = id;
            this.Guid = guid;
            this.Code = code;
            this.SubdivisionName = subdivisionName;
            this.DepartmentName = departmentName;
            this.PositionFrmrName = positionFrmrName;
            this.SpecialityName = specialityName;
            this.ActivityPeriod = activityPeriod;
            this.AssignmentName = assignmentName;
            this.IsActive = isActive;
            this.Rate = rate;
            this.TsSync = tsSync;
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
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets SubdivisionName
        /// </summary>
        [DataMember(Name = "subdivisionName", IsRequired = true, EmitDefaultValue = true)]
        public string SubdivisionName { get; set; }

        /// <summary>
        /// Gets or Sets DepartmentName
        /// </summary>
        [DataMember(Name = "departmentName", IsRequired = true, EmitDefaultValue = true)]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Gets or Sets PositionFrmrName
        /// </summary>
        [DataMember(Name = "positionFrmrName", IsRequired = true, EmitDefaultValue = true)]
        public string PositionFrmrName { get; set; }

        /// <summary>
        /// Gets or Sets SpecialityName
        /// </summary>
        [DataMember(Name = "specialityName", IsRequired = true, EmitDefaultValue = true)]
        public string SpecialityName { get; set; }

        /// <summary>
        /// Gets or Sets ActivityPeriod
        /// </summary>
        [DataMember(Name = "activityPeriod", IsRequired = true, EmitDefaultValue = true)]
        public string ActivityPeriod { get; set; }

        /// <summary>
        /// Gets or Sets AssignmentName
        /// </summary>
        [DataMember(Name = "assignmentName", IsRequired = true, EmitDefaultValue = true)]
        public string AssignmentName { get; set; }

        /// <summary>
        /// Ставка
        /// </summary>
        /// <value>Ставка</value>
        [DataMember(Name = "rate", EmitDefaultValue = false)]
        public decimal? Rate { get; set; }

        /// <summary>
        /// Время последней синхронизации записи с ФРМР
        /// </summary>
        /// <value>Время последней синхронизации записи с ФРМР</value>
        [DataMember(Name = "tsSync", EmitDefaultValue = false)]
        public DateTime? TsSync { get; set; }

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
            // This view carries no rules, so validation always yields nothing.
            yield break;
        }
    }

}
