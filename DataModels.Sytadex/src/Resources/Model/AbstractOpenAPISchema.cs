using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Resources.Model
{
    /// <summary>
    /// Abstract open api schema.
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Actual instance of a type for according schema 
        /// </summary>
        public abstract object ActualInstance { get; set; }

        /// <summary>
        /// Serializer setting.
        /// </summary>
       public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
       {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Error,
            ContractResolver = new DefaultContractResolver
            {
                    NamingStrategy = new CamelCaseNamingStrategy
                    {
                        OverrideSpecifiedNames = false
                    }
                }
            };

        /// <summary>
        /// Deserializer setting for the schema with property additionally. Additional properties will not be set if missed.
        /// </summary>
       public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
       {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ContractResolver = new DefaultContractResolver
            {
                    NamingStrategy = new CamelCaseNamingStrategy
                    {
                        OverrideSpecifiedNames = false
                    }
                }
            };

        /// <summary>
        /// Gets or Sets IsNullable to indicate whether the instance is nullable
        /// </summary>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Gets or Sets the schema type which can be Newtonsoft.Json.Linq.JToken, Newtonsoft.Json.Linq.JObject, Newtonsoft.Json.Linq.JArray,
        /// string or int. If the schema is oneOf/anyOf string, int, double or bool, then it's the .NET primitive type.
        /// Otherwise, it's the open api type for the schema, for example, Pet.
        /// </summary>
        public string SchemaType { get; protected set; }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        /// <returns></returns>
        public abstract string ToJson();
    }
}
