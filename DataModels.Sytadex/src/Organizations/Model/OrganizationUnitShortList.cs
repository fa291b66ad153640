using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using DataModels.Sytadex.Common.Model;
using DataModels.Sytadex.Organizations.Common.Model;

namespace DataModels.Sytadex.Organizations.Model
{
    /// <summary>
    /// Страница списка организаций
    /// </summary>
    [DataContract(Name = "OrganizationUnitShortList")]
    public class OrganizationUnitShortList : IValidatableObject
    {
        /// <summary>
        /// Если реализация отдает фиксированную страницу, она может включать поля Content, а также другие,
        /// нестандартизированные атрибуты. Если в запросе передан параметр page, то ответ должен быть стандартизированный.
        /// Если в запросе не передан параметр page (имеется ввиду реализации с фиксированной страницей), тогда содержание
        /// Page - ответа определяется самой реализацией.
        /// </summary>
        /// <param name="content">Pагрегат</param>
        /// <param name="page">Page.</param>
        public OrganizationUnitShortList(List<OrganizationUnitShort> content, Page page)
        {
            // This type has no parameterless constructor, so a deserializer that needs one binds
            // content and page through this constructor. Both are optional. Per the class summary,
            // Page may be absent when no page was requested, and a null Page or Content is omitted
            // from DataContract output.
            Content = content;
            Page = page;
        }

        /// <summary>
        /// Pагрегат
        /// </summary>
        /// <value>Pагрегат</value>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public List<OrganizationUnitShort> Content { get; set; }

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
            // Yields no results, and the items in Content are not validated.
            yield break;
        }
    }
}
