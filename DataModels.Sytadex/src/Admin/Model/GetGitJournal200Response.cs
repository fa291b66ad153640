using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace DataModels.Sytadex.Admin.Model
{
    /// <summary>
    /// Result for getting git operations journal
    /// </summary>
    [DataContract(Name = "get_git_journal_200_response")]
    public class GetGitJournal200Response : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetGitJournal200Response" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        public GetGitJournal200Response(List<SystemSettings> content = default(List<SystemSettings>))
        {
            // This is the only constructor, so deserializers go through it. Content is optional,
            // stored by reference, and omitted from the output when null. Its elements are
            // SystemSettings.
            Content = content;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public List<SystemSettings> Content { get; set; }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields nothing.
            yield break;
        }
    }
}
