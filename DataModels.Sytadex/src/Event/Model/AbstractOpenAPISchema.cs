/*
 * Base for schema wrappers that keep one value in ActualInstance and write it as JSON through
 * ToJson; IsNullable and SchemaType can be set only by subclasses.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Event.Model;

public abstract class AbstractOpenAPISchema
{
    /// <summary>
    /// Strict settings: deserialization throws when the JSON has a property the target type lacks;
    /// camelCase naming leaves explicitly named members unchanged.
    /// </summary>
    public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
    {
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        MissingMemberHandling = MissingMemberHandling.Error,
        ContractResolver = new DefaultContractResolver {
            NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
        }
    };

    /// <summary>
    /// Lenient twin of SerializerSettings: identical except that extra JSON properties are ignored.
    /// </summary>
    public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
    {
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        MissingMemberHandling = MissingMemberHandling.Ignore,
        ContractResolver = new DefaultContractResolver {
            NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
        }
    };

    public bool IsNullable { get; protected set; }

    public string SchemaType { get; protected set; }

    public abstract object ActualInstance {get; set;}

    public abstract string ToJson();
}
