using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataModels.Sytadex.Admin.Model
{
    /// <summary>
    /// Defines AbstractOpenAPISchema
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Gets or Sets IsNullable
        /// </summary>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Gets or Sets the schema type, which can be either `oneof`, `anyof` or `allof`
        /// </summary>
        public string SchemaType { get; protected set; }

        /// <summary>
        /// Custom JSON serializer 
        /// </summary>
        static public readonly Newtonsoft.Json.JsonSerializerSettings SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Custom JSON serializer for objects with additional properties
        /// </summary>
        static public readonly Newtonsoft.Json.JsonSerializerSettings AdditionalPropertiesSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Get the actual instance
        /// </summary>
        public abstract object ActualInstance { get; set; }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        public abstract string ToJson();
    }
}
