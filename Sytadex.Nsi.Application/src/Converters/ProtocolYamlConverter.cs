/*
 * Reads and writes protocol parameters, acts and run events as YAML mappings tagged with a '!t'
 * key whose value names the concrete type. The constructor fills two mirror dictionaries through
 * Register, and both reading and writing look types up there. On read, the mapping is first
 * collected into a dictionary of untyped values, the '!t' entry is dropped, and the rest is turned
 * back into YAML and deserialized again as the registered concrete type with camelCase names. On
 * write, a registered value is serialized to text by a separate serializer, then that text is
 * parsed and replayed into the outer emitter with '!t' emitted first.
 */
using Sytadex.Nsi.Application.Protocol.Act;
using Sytadex.Nsi.Application.Protocol.Parameter;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Sytadex.Nsi.Application.Converters;

public class ProtocolYamlConverter : IYamlTypeConverter
{
    /// <summary>
    /// Maps a '!t' value to the concrete type that ReadYaml deserializes into, and is filled only
    /// by Register.
    /// </summary>
    private readonly Dictionary<string, Type> _discriminatorToType = new Dictionary<string, Type>();
    /// <summary>
    /// Reverse map used by Accepts and WriteYaml, keyed by exact runtime type, so a subclass of a
    /// registered type has no entry of its own.
    /// </summary>
    private readonly Dictionary<Type, string> _typeToDiscriminator = new Dictionary<Type, string>();

    /// <summary>
    /// Each discriminator string here matches the class name, but the written value comes from this
    /// string, so renaming a class does not change the YAML.
    /// </summary>
    public ProtocolYamlConverter()
    {
        Register<FileProtocolParameter>("FileProtocolParameter");
        
        Register<CSharpProtocolAct>("CSharpProtocolAct");
        Register<MisRefbookKafkaProducerProtocolAct>("MisRefbookKafkaProducerProtocolAct");
        Register<NewMinorVersionMisRefbookProtocolAct>("NewMinorVersionMisRefbookProtocolAct");
        Register<RefbookAliasProtocolAct>("RefbookAliasProtocolAct");
        Register<ScriptProtocolAct>("ScriptProtocolAct");
        Register<UnloadToSyreRexProtocolAct>("UnloadToSyreRexProtocolAct");

        Register<RefbookLastVersionSuccessDownloadProtocolRunEvent>("RefbookLastVersionSuccessDownloadProtocolRunEvent");
        Register<MisRefbookEntityChangeProtocolRunEvent>("MisRefbookEntityChangeProtocolRunEvent");
        Register<ProtocolSuccessExecuteProtocolRunEvent>("ProtocolSuccessExecuteProtocolRunEvent");
        Register<ImportPackageProtocolRunEvent>("ImportPackageProtocolRunEvent");
    }

    /// <summary>
    /// Writes both maps together so they stay inverse, and registering the same name or type again
    /// overwrites the earlier entry.
    /// </summary>
    private void Register<T>(string discriminator)
    {
        _discriminatorToType[discriminator] = typeof(T);
        _typeToDiscriminator[typeof(T)] = discriminator;
    }

    /// <summary>
    /// Claims the three base types as well as each registered concrete type, so members declared as
    /// a base type are routed through this converter.
    /// </summary>
    public bool Accepts(Type type)
    {
        return type == typeof(ProtocolParameterBase) || type == typeof(ProtocolActBase) || type == typeof(ProtocolRunEventBase) || _typeToDiscriminator.ContainsKey(type);
    }

    public object? ReadYaml(IParser parser, Type type, ObjectDeserializer rootDeserializer)
    {
        // Input that is not a mapping, or that lacks a known '!t' value, falls through to the
        // exception at the end.
        if (parser.Current is MappingStart)
        {
            parser.Consume<MappingStart>();

            var data = new Dictionary<string, object?>();

            while (!(parser.Current is MappingEnd))
            {
                // Keys must be scalars, and each value is deserialized as plain object, which
                // gives nested dictionaries, lists or strings rather than typed members.
                var key = parser.Consume<Scalar>().Value;
                var value = rootDeserializer(typeof(object));
                data[key] = value;
            }

            parser.Consume<MappingEnd>();

            if (data.TryGetValue("!t", out var discriminatorObj))
            {
                var discriminator = discriminatorObj?.ToString();
                if (!string.IsNullOrEmpty(discriminator) && _discriminatorToType.TryGetValue(discriminator, out var targetType))
                {
                    // A fresh deserializer with no custom converters is built on every call, and
                    // it ignores keys that match no property of the target type.
                    var deserializer = new DeserializerBuilder()
                        .WithNamingConvention(CamelCaseNamingConvention.Instance)
                        .IgnoreUnmatchedProperties()
                        .Build();

                    // The collected values, minus '!t', are turned back into YAML text so the
                    // typed deserializer can bind them by camelCase property name.
                    var yaml = ConvertDictionaryToYaml(data);
                    var result = deserializer.Deserialize(yaml, targetType);

                    if (result != null && targetType.IsAssignableFrom(result.GetType()))
                        return result;
                }
            }
        }

        throw new YamlException("Не удалось определить тип. Ожидалось поле '!t' с дискриминатором");
    }

    public void WriteYaml(IEmitter emitter, object? value, Type type, ObjectSerializer serializer)
    {
        // A null value is written as an empty mapping, and reading that mapping back finds no '!t'
        // and throws.
        if (value == null)
        {
            emitter.Emit(new MappingStart(AnchorName.Empty, TagName.Empty, false, MappingStyle.Block));
            emitter.Emit(new MappingEnd());
            return;
        }

        var runtimeType = value.GetType();

        // Only exact registered runtime types get the '!t' form, and any other value is handed to
        // the default serializer below.
        if (_typeToDiscriminator.TryGetValue(runtimeType, out var discriminator))
        {
            // A separate serializer omits null properties and uses camelCase, the same naming that
            // ReadYaml binds by.
            var yaml = new SerializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .ConfigureDefaultValuesHandling(DefaultValuesHandling.OmitNull)
                .Build()
                .Serialize(value);

            // The serialized text is parsed again so its events can be copied into the outer
            // emitter inside one block mapping.
            using var sr = new StringReader(yaml);
            var parserIn = new Parser(sr);

            parserIn.Consume<StreamStart>();
            parserIn.Consume<DocumentStart>();

            if (parserIn.Current is MappingStart)
            {
                parserIn.Consume<MappingStart>();

                emitter.Emit(new MappingStart(AnchorName.Empty, TagName.Empty, false, MappingStyle.Block));
                
                // The '!t' key and its discriminator are emitted before any property, so they
                // always lead the mapping.
                emitter.Emit(new Scalar(AnchorName.Empty, TagName.Empty, "!t", ScalarStyle.Plain, true, false));
                emitter.Emit(new Scalar(AnchorName.Empty, TagName.Empty, discriminator, ScalarStyle.Plain, true, false));

                while (!(parserIn.Current is MappingEnd))
                {
                    if (parserIn.Current is Scalar key)
                    {
                        var keyValue = key.Value;
                        parserIn.Consume<Scalar>();

                        // A '!t' key already present in the serialized text is skipped along with
                        // its scalar value, so the discriminator appears once.
                        if (keyValue != "!t")
                        {
                            emitter.Emit(new Scalar(AnchorName.Empty, TagName.Empty, keyValue, ScalarStyle.Plain, true, false));
                            CopyValue(emitter, parserIn);
                        }
                        else
                        {
                            if(parserIn.Current is Scalar)
                            {
                                parserIn.Consume<Scalar>();
                            }
                        }
                    }
                }

                parserIn.Consume<MappingEnd>();
                
                emitter.Emit(new MappingEnd());
            }
        }
        else
        {
            serializer(value);
        }
    }

    private string ConvertDictionaryToYaml(Dictionary<string, object?> dict)
    {
        var serializer = new SerializerBuilder().Build();

        // The dictionary is copied before '!t' is removed, which leaves the caller's data
        // unchanged.
        var dictWithoutTag = new Dictionary<string, object?>(dict);
        dictWithoutTag.Remove("!t");

        return serializer.Serialize(dictWithoutTag);
    }

    /// <summary>
    /// Recursively replays one value node from parser to emitter. Scalars keep their style,
    /// mappings and sequences are rewritten in block style, and tags and anchors are dropped.
    /// </summary>
    private void CopyValue(IEmitter emitter, Parser parser)
    {
        if (parser.Current is Scalar scalar)
        {
            emitter.Emit(new Scalar(AnchorName.Empty, TagName.Empty, scalar.Value, scalar.Style, true, false));
            parser.Consume<Scalar>();
        }
        else if (parser.Current is MappingStart)
        {
            emitter.Emit(new MappingStart(AnchorName.Empty, TagName.Empty, false, MappingStyle.Block));
            parser.Consume<MappingStart>();
            while (!(parser.Current is MappingEnd))
            {
                if (parser.Current is Scalar keyScalar)
                {
                    emitter.Emit(new Scalar(AnchorName.Empty, TagName.Empty, keyScalar.Value, keyScalar.Style, true, false));
                    parser.Consume<Scalar>();
                    CopyValue(emitter, parser);
                }
            }
            emitter.Emit(new MappingEnd());
            parser.Consume<MappingEnd>();
        }
        else if (parser.Current is SequenceStart)
        {
            emitter.Emit(new SequenceStart(AnchorName.Empty, TagName.Empty, false, SequenceStyle.Block));
            parser.Consume<SequenceStart>();
            while (!(parser.Current is SequenceEnd))
            {
                CopyValue(emitter, parser);
            }
            emitter.Emit(new SequenceEnd());
            parser.Consume<SequenceEnd>();
        }
    }
}
