// Stand-in for Common.Libs.Exceptions.WebApiException: a failed call to the web API, with the server's message.
using System.Net;
using System.Text.Json;

namespace Common.Libs.Exceptions;

public class WebApiException(HttpStatusCode statusCode, string message) : Exception(message)
{
    public HttpStatusCode StatusCode { get; } = statusCode;

    /// <summary>The field errors of a validation problem answer ({"errors": {"Field": ["..."]}}); empty for any other answer.</summary>
    public Dictionary<string, string[]> GetValidationErrors()
    {
        try
        {
            using var document = JsonDocument.Parse(Message);
            if (document.RootElement.ValueKind == JsonValueKind.Object && document.RootElement.TryGetProperty("errors", out var errors) && errors.ValueKind == JsonValueKind.Object)
                return errors.EnumerateObject().ToDictionary(e => e.Name, e => e.Value.EnumerateArray().Select(v => v.GetString() ?? "").ToArray());
        }
        catch (JsonException)
        {
        }
        return [];
    }
}
