using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Commissions.Model
{
    /// <summary>
    /// Base class for a schema.
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Global settings for additional property serialization
        /// </summary>
        public static  readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings =
            new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver
                {
                    NamingStrategy = new CamelCaseNamingStrategy
                    {
                        OverrideSpecifiedNames = false
                    }
                },
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        /// <summary>
        /// Global settings for property serialization
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            },
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Error
        };
        
        /// <summary>
        /// Gets or Sets IsNullable to indicate whether the instance is nullable
        /// </summary>
        public bool IsNullable { get; protected set; }
        
        /// <summary>
        /// Gets or SchemaType
        /// </summary>
        /// <value>The schema type which indicates the type of value the instance can take</value>
        public string SchemaType { get; protected set; }
        
        /// <summary>
        /// Gets or Sets the actual instance
        /// </summary>
        /// <returns>The actual instance</returns>
        public abstract Object ActualInstance { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractOpenAPISchema" /> class.
        /// </summary>
        protected AbstractOpenAPISchema()
        {
          
        }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        /// <returns>A JSON string representation of the object.</returns>
        public abstract string ToJson();
    }
}
