using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DataModels.Sytadex.Resources.Model
{
    /// <summary>
    /// ResourceServiceSave
    /// </summary>
    [DataContract(Name = "ResourceServiceSave")]
    public class ResourceServiceSave : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceServiceSave" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ResourceServiceSave() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceServiceSave" /> class.
        /// </summary>
        /// <param name="organizationId">organizationId (required).</param>
        /// <param name="nomenclatureServiceId">nomenclatureServiceId (required).</param>
        public ResourceServiceSave(int organizationId, int nomenclatureServiceId)
        {
            // Both ids are plain ints and are always written, since they are required with
            // EmitDefaultValue true. An id of 0 is sent as 0, not omitted.
            OrganizationId = organizationId;
            NomenclatureServiceId = nomenclatureServiceId;
        }

        /// <summary>
        /// Gets or Sets OrganizationId
        /// </summary>
        [DataMember(Name = "organizationId", IsRequired = true, EmitDefaultValue = true)]
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or Sets NomenclatureServiceId
        /// </summary>
        [DataMember(Name = "nomenclatureServiceId", IsRequired = true, EmitDefaultValue = true)]
        public int NomenclatureServiceId { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so any organizationId and nomenclatureServiceId pass validation,
            // negative ones included.
            yield break;
        }
    }

}
