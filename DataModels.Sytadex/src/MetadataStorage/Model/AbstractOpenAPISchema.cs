using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.MetadataStorage.Model
{
    /// <summary>
    /// Represents the base class for Open API schemas, providing common properties, mechanisms for polymorphism and serialization settings.
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Custom JSON serializer settings
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Error,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Custom JSON serializer settings
        /// </summary>
        public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Gets or Sets the actual instance of the model.
        /// </summary>
        /// <remarks>
        /// The actual instance of the model is the object that the specific OpenAPI schema represents.
        /// </remarks>
        /// <value>Gets or Sets the actual instance of the model.</value>
        public abstract object ActualInstance { get; set; }

        /// <summary>
        /// Gets a boolean value whether the model is nullable.
        /// </summary>
        /// <value>Gets a boolean value whether the model is nullable.</value>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Gets a string value of the schema type.
        /// </summary>
        /// <value>Gets a string value of the schema type.</value>
        public string SchemaType { get; protected set; }

        /// <summary>
        /// Returns the JSON string presentation of the object.
        /// </summary>
        /// <returns>JSON string presentation of the object.</returns>
        public abstract string ToJson();
    }
}
