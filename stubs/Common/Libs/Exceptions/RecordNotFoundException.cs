// Stand-in for Common.Libs.Exceptions.RecordNotFoundException: the web API found nothing for the request (404).
using System.Net;

namespace Common.Libs.Exceptions;

public class RecordNotFoundException(string message) : WebApiException(HttpStatusCode.NotFound, message);
