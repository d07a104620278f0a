// Stand-in for Common.Shared.AccServices.DataTransferObjects.EpsilonPay: the saved EpsilonPay credentials and what
// the payment service takes and answers (accounts, organisations, their extra fields, the OTP step, the payment).
using Common.Shared.AccServices.Enums.Taxpayer;

namespace Common.Shared.AccServices.DataTransferObjects.EpsilonPay;

public class EpsilonPayCredentialsDto
{
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string SubscriptionKey { get; set; } = string.Empty;
    public EServiceType? Source { get; set; }
}

/// <summary>An account the user can pay from; AvailableBalance is what a payment may use.</summary>
public class UserBankAccountResponseDto
{
    public string Iban { get; set; } = string.Empty;
    public string? Alias { get; set; }
    public string Description { get; set; } = string.Empty;
    public string BankName { get; set; } = string.Empty;
    public decimal AccountBalance { get; set; }
    public decimal AvailableBalance { get; set; }
    public string Currency { get; set; } = string.Empty;
}

public class OrganizationByRFRepsonseDto
{
    public string OrganizationId { get; set; } = string.Empty;
    public string OrganizationName { get; set; } = string.Empty;
}

public class OrganizationByNameResponseDto
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}

/// <summary>A field the organisation asks for besides the amount (e.g. PAYMENT_CODE), at most Length characters.</summary>
public class ExtraInputFieldsResponseDto
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public int Length { get; set; }
}

public class PaymentForOtpRequestDto
{
    public string OrganizationId { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Iban { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public Dictionary<string, string> InputFields { get; set; } = [];
}

/// <summary>The payment instruction the one-time code was sent for.</summary>
public class PaymentForOtpResponseDto
{
    public string InstrId { get; set; } = string.Empty;
}

/// <summary>The payment of an instruction, confirmed with the one-time code (TanNumber).</summary>
public class ExecutePaymentRequestDto : PaymentForOtpRequestDto
{
    public string TanNumber { get; set; } = string.Empty;
    public string InstrId { get; set; } = string.Empty;
}

public class ExecutePaymentResponseDto
{
    public decimal Amount { get; set; }
    /// <summary>When the payment was made, in the round-trip ("o") format.</summary>
    public string TransactionTimeStamp { get; set; } = string.Empty;
    /// <summary>The service's whole answer, as JSON.</summary>
    public string AllDetails { get; set; } = string.Empty;
}

public class PaymentStatusRequestDto
{
    public string InstrId { get; set; } = string.Empty;
}

public class PaymentDetailsResponseDto
{
    public string OrganizationName { get; set; } = string.Empty;
    public string ClearanceRef { get; set; } = string.Empty;
    public string PaymentRef { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public DateTimeOffset? TransactionDate { get; set; }
}
