// Stand-in for Common.Libs.Exceptions.WebApiException: a failed call to the web API, with the server's message.
using System.Net;

namespace Common.Libs.Exceptions;

public class WebApiException(HttpStatusCode statusCode, string message) : Exception(message)
{
    public HttpStatusCode StatusCode { get; } = statusCode;
}
