/*
 * Calls the payment service the way the client does and checks its rules against the store. These
 * cover which user states are refused and with which exception, how the commission follows the
 * typed amount, and the SMS code step before a payment. They also cover the lock after three wrong
 * codes and the balance limit. Every test signs in as the active taxpayer first. AskForCode and
 * Pay run the two-step payment: the first sends a code to the outbox and returns an instruction id
 * that the second must quote.
 */
using System.Globalization;
using Common.Libs.Exceptions;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.EBills;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.EpsilonPay;

/// <summary>The rules of the payment service the wizards call, through the client's IEPaymentService.</summary>
public class PaymentServiceTests : AppTest
{
    private const string BusinessIban = "GR5709112010000004410028731";
    private const string SavingsIban = "GR4409500120000003300104522"; // 35.60 available
    private const string OwnPhone = "6900000001";
    private static readonly Guid CosmoteBill = Guid.Parse("62000000-0001-0000-0000-000000000105"); // 39.90, open
    private const string CosmoteCode = "RF95 3201 8000 0001 7000 0105";

    private IEPaymentService Service => Services.GetRequiredService<IEPaymentService>();

    /// <summary>
    /// The most recent code sent to the own phone, read after each request so it belongs to the
    /// current instruction.
    /// </summary>
    private string LastCode => Server.Services.GetRequiredService<Outbox>().Messages.Last(m => m.To == OwnPhone).Code!;

    /// <summary>
    /// Each case breaks one condition in the store before the checks. The type is the exception the
    /// status call must throw, or null when it must return true.
    /// </summary>
    public static TheoryData<string, Action<StoreData>, Type?> UserCases => new()
    {
        { "all set", _ => { }, null },
        { "no saved credentials", d => d.EpsilonPayCredentials.Clear(), typeof(RecordNotFoundException) },
        { "password changed at the service", d => d.EpsilonPayUsers[0].Password = "changed", typeof(UserTokenException) },
        { "key changed at the service", d => d.EpsilonPayUsers[0].SubscriptionKey = "sk-other", typeof(UserAuthorizationForModuleException) },
        { "module not activated", d => d.EpsilonPayUsers[0].ModuleEnabled = false, typeof(ModuleActivationException) },
        { "not logged in at the bank", d => d.EpsilonPayUsers[0].LoggedIn = false, typeof(LoggedInNbgException) },
    };

    [Theory]
    [MemberData(nameof(UserCases))]
    public async Task The_user_status_is_true_only_for_saved_credentials_of_an_activated_logged_in_user(string _, Action<StoreData> change, Type? refusal)
    {
        SignIn(ActiveTaxpayer);
        Store.Write(change);

        // Only the "all set" case returns true, and the accounts call below must then succeed as
        // well.
        if (refusal is null)
            Assert.True(await Service.GetEpsilonPayUserStatus());
        else
            Assert.IsType(refusal, await Record.ExceptionAsync(Service.GetEpsilonPayUserStatus));
        // The accounts answer to the same check.
        Assert.Equal(refusal, (await Record.ExceptionAsync(Service.GetUserBankAccounts))?.GetType());
    }

    [Theory]
    [InlineData("el-GR", "100,00", 0.80)]
    [InlineData("el-GR", "1.234,50", 3.00)]   // 0.50 + 3.70, at most 3.00
    [InlineData("en-US", "10.01", 0.53)]      // 0.50 + 0.03003, in cents
    public async Task The_commission_is_one_rule_on_the_amount_typed_in_the_user_s_culture(string culture, string amount, decimal expected)
    {
        SignIn(ActiveTaxpayer);
        // Sets the thread's culture so the amount string is parsed as the user would type it:
        // "1.234,50" in el-GR is 1234.50.
        CultureInfo.CurrentCulture = new CultureInfo(culture);

        // The expected values fit 0.50 plus 0.3% of the amount, rounded to cents and capped at
        // 3.00. For example, 100.00 gives 0.50 + 0.30 = 0.80.
        Assert.Equal(expected, await Service.GetCommission("org-cosmote", amount));
    }

    /// <summary>
    /// Looks up the organization from the payment code, then asks for a payment of the amount from
    /// the given account. The service answers with an instruction id and sends the code by SMS.
    /// </summary>
    private async Task<string> AskForCode(string iban, decimal amount) =>
        (await Service.ExecutePaymentForOtp(new PaymentForOtpRequestDto
        {
            OrganizationId = (await Service.GetOrganizationByRfCode(CosmoteCode)).OrganizationId,
            Amount = amount,
            Iban = iban,
            Name = "MARINOU ELENI",
            InputFields = new() { ["PAYMENT_CODE"] = CosmoteCode.Replace(" ", ""), ["CUSTOMER_NAME"] = "MARINOU ELENI" },
        })).InstrId;

    /// <summary>
    /// Always pays 39.90 from the business account to the same organization, quoting the given
    /// instruction id and code.
    /// </summary>
    private Task<ExecutePaymentResponseDto> Pay(string instrId, string code) =>
        Service.ExecutePayment(new ExecutePaymentRequestDto { InstrId = instrId, TanNumber = code, OrganizationId = "org-cosmote", Amount = 39.90m, Iban = BusinessIban });

    [Fact]
    public async Task A_payment_needs_the_code_sent_by_SMS_then_debits_the_account_records_it_and_pays_the_bill()
    {
        SignIn(ActiveTaxpayer);
        var instrId = await AskForCode(BusinessIban, 39.90m);
        var code = LastCode;

        // A code that differs from the one sent is refused, and the instruction stays usable for
        // the right code.
        await Assert.ThrowsAsync<WrongOtpException>(() => Pay(instrId, code == "000000" ? "111111" : "000000"));
        var paid = await Pay(instrId, code);

        Assert.Equal(39.90m, paid.Amount);
        var (bill, balance, payment) = Store.Read(d => (
            d.SupplierBills.Single(b => b.Id == CosmoteBill),
            d.BankAccounts.Single(a => a.Iban == BusinessIban).AvailableBalance,
            d.EpsilonPayPayments.Single(p => p.InstructionId == instrId)));
        Assert.Equal((39.90m, BillStatus.PaidByEpsilonPay), (bill.PaidAmount, bill.Status));
        // The account is charged the amount plus a commission of 0.50 + 0.3% of 39.90, which is
        // 0.62.
        Assert.Equal(8420.55m - 39.90m - 0.62m, balance);
        // The payment record links the bill and keeps the payment code with its spaces removed.
        Assert.Equal((CosmoteBill, "RF9532018000000170000105", 0.62m, "Cosmote bill 12/2026"), (payment.SupplierBillId!.Value, payment.PaymentRef, payment.Commission, payment.Description));
        // The details fetched afterwards carry the same clearance reference the store recorded.
        Assert.Equal(payment.ClearanceRef, (await Service.GetPaymentDetails(instrId, "MARINOU ELENI", null)).ClearanceRef);
    }

    [Fact]
    public async Task The_third_wrong_code_cancels_the_payment()
    {
        SignIn(ActiveTaxpayer);
        var instrId = await AskForCode(BusinessIban, 39.90m);
        var wrong = LastCode == "000000" ? "111111" : "000000";

        await Assert.ThrowsAsync<WrongOtpException>(() => Pay(instrId, wrong));
        await Assert.ThrowsAsync<WrongOtpException>(() => Pay(instrId, wrong));
        // The third wrong code locks the payment instead of failing once more.
        await Assert.ThrowsAsync<LockedOtpAccountException>(() => Pay(instrId, wrong));

        // Even the right code is refused after the lock, and neither the bill nor the balance has
        // changed.
        await Assert.ThrowsAsync<WebApiException>(() => Pay(instrId, LastCode));
        Assert.Equal(0m, Store.Read(d => d.SupplierBills.Single(b => b.Id == CosmoteBill).PaidAmount));
        Assert.Equal(8420.55m, Store.Read(d => d.BankAccounts.Single(a => a.Iban == BusinessIban).AvailableBalance));
    }

    [Theory]
    [InlineData(34.99, true)]   // 34.99 + 0.60 = 35.59, below 35.60
    [InlineData(35.00, false)]  // 35.00 + 0.61 = 35.61
    public async Task The_amount_with_its_commission_must_stay_below_the_available_balance(decimal amount, bool allowed)
    {
        SignIn(ActiveTaxpayer);
        var sent = Server.Services.GetRequiredService<Outbox>().Messages.Count;

        // When the amount plus its commission reaches the available balance, the request fails
        // before any code is sent.
        var refusal = await Record.ExceptionAsync(() => AskForCode(SavingsIban, amount));

        Assert.Equal(allowed, refusal is null);
        if (!allowed)
            Assert.IsType<WebApiException>(refusal);
        // Exactly one message is sent when the payment is allowed, and none when it is refused.
        Assert.Equal(allowed ? sent + 1 : sent, Server.Services.GetRequiredService<Outbox>().Messages.Count);
    }
}
