/*
 * Base for schema wrappers that hold one value in ActualInstance and turn it into JSON with
 * ToJson; subclasses set IsNullable and SchemaType and may use either shared settings object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataModels.Sytadex.Equipments.Model;

public abstract class AbstractOpenAPISchema
{
    /// <summary>
    /// Strict settings: a JSON property with no matching member makes deserialization throw, and
    /// names become camelCase unless a member sets its own name.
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
    /// Same as SerializerSettings, except that unknown JSON properties are skipped instead of
    /// raising an error.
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
