using DataModels.Sytadex.Organizations.Common.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DataModels.Sytadex.Employees.Model
{
    /// <summary>
    /// Identity document of a staff member. Series and issueDepartmentCode are the only optional
    /// members; all the others are marked required.
    /// </summary>
    [DataContract(Name = "Document")]
    public class Document : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Document" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="guid">guid (required).</param>
        /// <param name="series">series.</param>
        /// <param name="number">number (required).</param>
        /// <param name="dtIssue">dtIssue (required).</param>
        /// <param name="dtExpire">dtExpire (required).</param>
        /// <param name="issueOrganization">issueOrganization (required).</param>
        /// <param name="issueDepartmentCode">issueDepartmentCode.</param>
        /// <param name="type">type (required).</param>
        /// <param name="isActive">isActive (required).</param>
        [JsonConstructor]
        protected Document() { }
        /// <summary>
        /// Unlike the other records, this constructor sets the required members first and the
        /// optional series and issueDepartmentCode last. As plain property sets, the order has no
        /// effect.
        /// </summary>
        public Document(int id = default(int), Guid guid = default(Guid), string series = default(string), string number = default(string), DateOnly dtIssue = default(DateOnly), DateOnly dtExpire = default(DateOnly), string issueOrganization = default(string), string issueDepartmentCode = default(string), DocumentTypeShort type = default(DocumentTypeShort), bool isActive = default(bool))
        {
            this.Id = id;
            this.Guid = guid;
            this.Number = number;
            this.DtIssue = dtIssue;
            this.DtExpire = dtExpire;
            this.IssueOrganization = issueOrganization;
            // If left out, Type keeps default(DocumentTypeShort).
            this.Type = type;
            this.IsActive = isActive;
            // When null, Series and IssueDepartmentCode are omitted from DataContract output
            // instead of being written as null.
            this.Series = series;
            this.IssueDepartmentCode = issueDepartmentCode;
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
        /// Gets or Sets Series
        /// </summary>
        [DataMember(Name = "series", EmitDefaultValue = false)]
        public string Series { get; set; }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name = "number", IsRequired = true, EmitDefaultValue = true)]
        public string Number { get; set; }

        /// <summary>
        /// Gets or Sets DtIssue
        /// </summary>
        [DataMember(Name = "dtIssue", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtIssue { get; set; }

        /// <summary>
        /// Gets or Sets DtExpire
        /// </summary>
        [DataMember(Name = "dtExpire", IsRequired = true, EmitDefaultValue = true)]
        public DateOnly DtExpire { get; set; }

        /// <summary>
        /// Кем выдан
        /// </summary>
        /// <value>Кем выдан</value>
        [DataMember(Name = "issueOrganization", IsRequired = true, EmitDefaultValue = true)]
        public string IssueOrganization { get; set; }

        /// <summary>
        /// Код подразделения
        /// </summary>
        /// <value>Код подразделения</value>
        [DataMember(Name = "issueDepartmentCode", EmitDefaultValue = false)]
        public string IssueDepartmentCode { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        public DocumentTypeShort Type { get; set; }

        /// <summary>
        /// Gets or Sets IsActive
        /// </summary>
        [DataMember(Name = "isActive", IsRequired = true, EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks run here. Unlike Accreditation and Certificate, Id 0 passes.
            yield break;
        }
    }
}
