// Stand-in for Common.Libs.Exceptions.Services.EpsilonPay: the refusals of the EpsilonPay payment service, each with
// the service's message for the user.
namespace Common.Libs.Exceptions.Services.EpsilonPay;

/// <summary>The payment module is not activated for the user.</summary>
public class ModuleActivationException(string message) : Exception(message);

/// <summary>The service gives no user token for the saved credentials.</summary>
public class UserTokenException(string message) : Exception(message);

/// <summary>The user is not authorised for the payment module (its subscription key).</summary>
public class UserAuthorizationForModuleException(string message) : Exception(message);

/// <summary>The user is not logged in at the bank.</summary>
public class LoggedInNbgException(string message) : Exception(message);

/// <summary>The one-time code typed is not the one sent.</summary>
public class WrongOtpException(string message) : Exception(message);

/// <summary>Too many wrong one-time codes: the payment is cancelled.</summary>
public class LockedOtpAccountException(string message) : Exception(message);
