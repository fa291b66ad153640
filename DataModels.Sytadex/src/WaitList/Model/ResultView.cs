using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// ResultView
    /// </summary>
    [DataContract(Name = "ResultView")]
    public class ResultView : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultView" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResultView() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultView" /> class.
        /// </summary>
        /// <param name="id">Идентификатор записи результата обследования (required).</param>
        /// <param name="actionTypeName">Тип диагностики (required).</param>
        /// <param name="resultName">Результат диагностики.</param>
        /// <param name="tsAction">Дата и время проведения диагностики (required).</param>
        /// <param name="userName">ФИО специалиста, который проводил диагностику.</param>
        /// <param name="description">Описание.</param>
        /// <param name="clientApplicationName">Внешнее учреждение, в котором была проведена диагностика.</param>
        public ResultView(int id, string actionTypeName, string resultName, DateTime tsAction, string userName, string description, string clientApplicationName)
        {
            // Arguments are stored as given, with no null or range checks. A null for a required
            // string stays null. Because required members set EmitDefaultValue = true, that null
            // is written out rather than omitted. Optional strings left null are left out of the
            // output.
            Id = id;
            ActionTypeName = actionTypeName;
            TsAction = tsAction;
            ResultName = resultName;
            UserName = userName;
            Description = description;
            ClientApplicationName = clientApplicationName;
        }

        /// <summary>
        /// Идентификатор записи результата обследования
        /// </summary>
        /// <value>Идентификатор записи результата обследования</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Тип диагностики
        /// </summary>
        /// <value>Тип диагностики</value>
        [DataMember(Name = "actionTypeName", IsRequired = true, EmitDefaultValue = true)]
        public string ActionTypeName { get; set; }

        /// <summary>
        /// Результат диагностики
        /// </summary>
        /// <value>Результат диагностики</value>
        [DataMember(Name = "resultName", EmitDefaultValue = false)]
        public string ResultName { get; set; }

        /// <summary>
        /// Дата и время проведения диагностики
        /// </summary>
        /// <value>Дата и время проведения диагностики</value>
        [DataMember(Name = "tsAction", IsRequired = true, EmitDefaultValue = true)]
        public DateTime TsAction { get; set; }

        /// <summary>
        /// ФИО специалиста, который проводил диагностику
        /// </summary>
        /// <value>ФИО специалиста, который проводил диагностику</value>
        [DataMember(Name = "userName", EmitDefaultValue = false)]
        public string UserName { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        /// <value>Описание</value>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// Внешнее учреждение, в котором была проведена диагностика
        /// </summary>
        /// <value>Внешнее учреждение, в котором была проведена диагностика</value>
        [DataMember(Name = "clientApplicationName", EmitDefaultValue = false)]
        public string ClientApplicationName { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This type enforces no field rules. An Id of 0, a null ActionTypeName or a default
            // TsAction all yield an empty result sequence. Validate is an explicit interface
            // member, so it runs only when called through IValidatableObject.
            yield break;
        }
    }
}
