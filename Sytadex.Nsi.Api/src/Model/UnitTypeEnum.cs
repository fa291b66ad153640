/*
 * Kinds of measurement unit, serialized to JSON by member name.
 */
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Api.Model;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum UnitTypeEnum
{
    Weight = 1,
    Volume = 2,
    Concentration = 3,
    Economic = 4
}
