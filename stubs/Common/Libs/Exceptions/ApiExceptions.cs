// Stand-in for the Common.Libs.Exceptions the web API's answers turn into: a record that does not exist (404) and
// credentials that the outside service refused (422). Both are WebApiExceptions, so a catch of that sees them too.
using System.Net;

namespace Common.Libs.Exceptions;

public class RecordNotFoundException(string message) : WebApiException(HttpStatusCode.NotFound, message);

public class CredentialsValidationException(string message) : WebApiException(HttpStatusCode.UnprocessableEntity, message);
