// Stand-in for Metronic.Utilities' JSON helper: a JSON text read into a type (names in any case, enums by name or number).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Metronic.Utilities;

public static class JsonExtensions
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    public static T? Extract<T>(this string json) => JsonSerializer.Deserialize<T>(json, Options);
}
