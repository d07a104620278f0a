using System.Globalization;
using System.Net;
using Common.Libs.Exceptions;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using QuateNor.Client.Services.Interfaces;

namespace QuateNor.Client.Services;

/// <summary>
/// The EpsilonPay payment service, through the backend's epayments/ endpoints. A refusal of the service comes back as
/// 409 with its code and message and is raised as the exception the payment wizards catch; missing credentials
/// (404) as a RecordNotFoundException; any other failure as a WebApiException.
/// </summary>
public class EPaymentService(HttpClient http) : IEPaymentService
{
    /// <summary>True when the user can pay; each reason it cannot is raised.</summary>
    public Task<bool> GetEpsilonPayUserStatus() => Read<bool>(http.GetAsync("epayments/UserStatus"));

    public async Task<List<UserBankAccountResponseDto>> GetUserBankAccounts() =>
        await Read<List<UserBankAccountResponseDto>>(http.GetAsync("epayments/UserBankAccounts")) ?? [];

    /// <summary>The organisation an RF code pays, or null when none.</summary>
    public Task<OrganizationByRFRepsonseDto> GetOrganizationByRfCode(string rfCode) =>
        Read<OrganizationByRFRepsonseDto>(http.GetAsync($"epayments/OrganizationByRfCode?rfCode={Uri.EscapeDataString(rfCode ?? "")}"));

    public async Task<List<OrganizationByNameResponseDto>> GetOrganizationByName(string orgName) =>
        await Read<List<OrganizationByNameResponseDto>>(http.GetAsync($"epayments/OrganizationsByName?name={Uri.EscapeDataString(orgName ?? "")}")) ?? [];

    public async Task<List<ExtraInputFieldsResponseDto>> GetPaymentExtraInputFields(string organizationId) =>
        await Read<List<ExtraInputFieldsResponseDto>>(http.GetAsync($"epayments/ExtraInputFields?organizationId={Uri.EscapeDataString(organizationId ?? "")}")) ?? [];

    /// <summary>The amount as the user typed it, in the current culture (e.g. "1.234,50" in Greek).</summary>
    public Task<decimal> GetCommission(string organizationId, string amount)
    {
        var value = decimal.Parse(amount, NumberStyles.Number, CultureInfo.CurrentCulture);
        return Read<decimal>(http.GetAsync($"epayments/Commission?organizationId={Uri.EscapeDataString(organizationId ?? "")}&amount={value.ToString(CultureInfo.InvariantCulture)}"));
    }

    /// <summary>Asks for the payment; the one-time code goes by SMS to the user's phone.</summary>
    public Task<PaymentForOtpResponseDto> ExecutePaymentForOtp(PaymentForOtpRequestDto request) =>
        Read<PaymentForOtpResponseDto>(http.PostAsJsonAsync("epayments/PaymentForOtp", request));

    /// <summary>Pays with the one-time code: a wrong code raises WrongOtpException, the last one allowed LockedOtpAccountException.</summary>
    public Task<ExecutePaymentResponseDto> ExecutePayment(ExecutePaymentRequestDto request) =>
        Read<ExecutePaymentResponseDto>(http.PostAsJsonAsync("epayments/ExecutePayment", request));

    /// <summary>An EPaymentApiStatus as a number.</summary>
    public Task<int> GetPaymentStatus(PaymentStatusRequestDto request) =>
        Read<int>(http.PostAsJsonAsync("epayments/PaymentStatus", request));

    /// <summary>The payment is found by its instruction; the bill or installment it paid follows from its payment code.</summary>
    public Task<PaymentDetailsResponseDto> GetPaymentDetails(string instructionId, string customerName, Guid? debtInstallmentId, Guid? supplierContractBillId = null) =>
        Read<PaymentDetailsResponseDto>(http.GetAsync($"epayments/PaymentDetails?instrId={Uri.EscapeDataString(instructionId ?? "")}&customerName={Uri.EscapeDataString(customerName ?? "")}"));

    public async Task UpdatePayment(CreatePaymentRequestDto request)
    {
        using var response = await http.PostAsJsonAsync("epayments/UpdatePayment", request);
        await ThrowOnFailure(response);
    }

    private static async Task<T> Read<T>(Task<HttpResponseMessage> call)
    {
        using var response = await call;
        await ThrowOnFailure(response);
        return (await response.Content.ReadFromJsonAsync<T>())!;
    }

    private static async Task ThrowOnFailure(HttpResponseMessage response)
    {
        if (response.StatusCode != HttpStatusCode.Conflict)
        {
            await response.EnsureSuccess();
            return;
        }
        var refusal = await response.Content.ReadFromJsonAsync<Refusal>();
        var message = refusal?.Message ?? response.ReasonPhrase ?? string.Empty;
        throw refusal?.Code switch
        {
            "ModuleActivation" => (Exception)new ModuleActivationException(message),
            "UserToken" => new UserTokenException(message),
            "UserAuthorizationForModule" => new UserAuthorizationForModuleException(message),
            "LoggedInNbg" => new LoggedInNbgException(message),
            "WrongOtp" => new WrongOtpException(message),
            "LockedOtpAccount" => new LockedOtpAccountException(message),
            _ => new WebApiException(response.StatusCode, message)
        };
    }

    private sealed record Refusal(string? Code, string? Message);
}
