using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace DataModels.Sytadex.Cabinets.Model
{
    /// <summary>
    /// Represents an abstract model for OpenAPI schemas with common serialization settings and properties.
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Default serialization settings for OpenAPI models.
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Error,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };
        /// <summary>
        /// Serialization settings for additional properties in OpenAPI models.
        /// </summary>
        public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };
        /// <summary>
        /// Value indicating if the model is nullable.
        /// </summary>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// The type of the schema.
        /// </summary>
        public string SchemaType { get; protected set; }

        /// <summary>
        /// Gets or sets the actual instance.
        /// </summary>
        /// <value>The actual instance.</value>
        public abstract Object ActualInstance { get; set; }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        /// <returns>An JSON string.</returns>
        public abstract string ToJson();
    }
}
