using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.MetadataStorage.Model
{
    /// <summary>
    /// Права предметной области.
    /// </summary>
    [DataContract(Name = "AppPermission")]
    public class AppPermission : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppPermission" /> class.
        /// </summary>
        /// <param name="appPermissionId">Уникальный идентификатор прав на приложение (generated id) (required).</param>
        /// <param name="appPermissionGroupId">Уникальный идентификатор группы прав приложения (generated id).</param>
        /// <param name="appDomainId">Уникальный идентификатор предметной области (generated id) (required).</param>
        /// <param name="dtBeg">Дата начала актуальности записи (required).</param>
        /// <param name="dtEnd">Дата окончания актуальности записи (required).</param>
        /// <param name="code">Код прав приложения. Service ERN. (required).</param>
        /// <param name="name">Наименование прав приложения. (required).</param>

        [JsonConstructor]
        protected AppPermission() { }
        /// <summary>
        /// appPermissionGroupId is the only nullable argument, so a permission can exist without a
        /// group id. appDomainId is a plain int, so it is 0 rather than absent when left unset.
        /// </summary>
        public AppPermission(int appPermissionId, int? appPermissionGroupId, int appDomainId, DateOnly dtBeg, DateOnly dtEnd, string code, string name)
        {
            AppPermissionId = appPermissionId;
            AppDomainId = appDomainId;
            DtBeg = dtBeg;
            DtEnd = dtEnd;
            Code = code;
            Name = name;
            // Assigned last, but the order has no effect, because every setter is a plain
            // assignment with no dependency between properties.
            AppPermissionGroupId = appPermissionGroupId;
        }

        /// <summary>
        /// Уникальный идентификатор прав на приложение (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор прав на приложение (generated id)</value>
        [DataMember(Name = "appPermissionId", IsRequired = true, EmitDefaultValue = true)]
        public int AppPermissionId { get; set; }

        /// <summary>
        /// Уникальный идентификатор группы прав приложения (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор группы прав приложения (generated id)</value>
        [DataMember(Name = "appPermissionGroupId", EmitDefaultValue = false)]
        public int? AppPermissionGroupId { get; set; }

        /// <summary>
        /// Уникальный идентификатор предметной области (generated id)
        /// </summary>
        /// <value>Уникальный идентификатор предметной области (generated id)</value>
        [DataMember(Name = "appDomainId", IsRequired = true, EmitDefaultValue = true)]
        public int AppDomainId { get; set; }

        /// <summary>
        /// Дата начала актуальности записи
        /// </summary>
        /// <value>Дата начала актуальности записи</value>
        [DataMember(Name = "dtBeg", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtBeg { get; set; }

        /// <summary>
        /// Дата окончания актуальности записи
        /// </summary>
        /// <value>Дата окончания актуальности записи</value>
        [DataMember(Name = "dtEnd", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtEnd { get; set; }

        /// <summary>
        /// Код прав приложения. Service ERN.
        /// </summary>
        /// <value>Код прав приложения. Service ERN.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Наименование прав приложения.
        /// </summary>
        /// <value>Наименование прав приложения.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so neither a missing group id nor an inverted date range is
            // reported. A null AppPermissionGroupId has EmitDefaultValue = false and is omitted
            // from output, while the required ids and dates are always written.
            yield break;
        }
    }
}
