using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Nsi.Model
{
    /// <summary>
    /// Страница списка типов документов.
    /// </summary>
    [DataContract(Name = "DocumentTypeShortList")]
    public class DocumentTypeShortList : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTypeShortList" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="page">page.</param>
        public DocumentTypeShortList(List<DocumentTypeShort> content, Page page)
        {
            // The list is kept by reference, so later changes the caller makes to it show through
            // Content. A null content or page is stored as null, and with EmitDefaultValue = false
            // it is left out of serialized output.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public List<DocumentTypeShort> Content { get; set; }

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name = "page", EmitDefaultValue = false)]
        public Page Page { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so an empty or missing page is never reported.
            yield break;
        }
    }
}
