using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Organizations.Model
{
    /// <summary>
    /// customized abstract class to hold generic oneOf schema implementations 
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Custom JSON serializer
        /// </summary>
        static public readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings()
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            // Use contract resolver to provide custom party to not override JsonProperty when the instance is having it
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            },
            MissingMemberHandling = MissingMemberHandling.Error
        };
        /// <summary>
        /// Custom JSON serializer for objects with additional properties
        /// </summary>
        static public readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings()
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            // Use contract resolver to provide custom party to not override JsonProperty when the instance is having it
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            },
            MissingMemberHandling = MissingMemberHandling.Ignore // don't throw exception when the payload is missing required 'actual_instance`
        };

        /// <summary>
        /// Gets or Sets the actual instance
        /// </summary>
        public abstract Object ActualInstance { get; set; }

        /// <summary>
        /// Returns true if the instance is nullable
        /// <see cref="https://github.com/OAI/OpenAPI-Specification/blob/3.0.0/versions/3.0.1.md#model-with-oneof-additional-properties-and-external-discriminator"/>
        /// </summary>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Gets or Sets the schema type, which can be `oneof` or `anyof`
        /// <see cref="https://github.com/OAI/OpenAPI-Specification/blob/3.0.0/versions/3.0.1.md#model-with-oneof-additional-properties-and-external-discriminator"/>
        /// </summary>
        public String SchemaType { get; protected set; }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        public abstract String ToJson();
    };
}
