/*
 * Drives the e-bill payment wizard from the rendered client against the in-process server, signed
 * in as the main taxpayer, around one shop bill of 84.20. Each test opens the wizard from a bill's
 * amount link or its row action, then moves it with the private helpers: Next clicks the footer's
 * last enabled Next button, PickIban chooses a debit account, TypeOtp fills the six code boxes,
 * and SentCode reads the last code the server's Outbox sent to the phone. The tests check results
 * both on screen and in the server's DataStore: the payment record, the account balance and the
 * bill's status. Every check and click waits through WaitForAssertion, because the wizard loads
 * and answers asynchronously.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using Bunit;
using Metronic.Services;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Client.Widgets.Dialogs.Ebills;
using QuateNor.Server.Services;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class BillPaymentWizardTests : EBillsTest
{
    /// <summary>
    /// The overview table's row id of the contract whose bill ShopBill is; Phone is the number the
    /// wizard's codes are sent to.
    /// </summary>
    private const string Shop = "60000000-0000-0000-0000-000000000001";
    private static readonly Guid ShopBill = Guid.Parse("62000000-0001-0000-0000-000000000015");
    private const string Phone = "6900000001";

    /// <summary>
    /// Gives the client's applicationCulture.get call a fixed answer, so the amounts the tests
    /// compare, such as "84.20", are read in en-US.
    /// </summary>
    public BillPaymentWizardTests() => JSInterop.Setup<string>("applicationCulture.get").SetResult("en-US");

    private IRenderedComponent<App> OpenOverview()
    {
        // Waits for the shop's row, so the tests' clicks land on a loaded overview.
        var app = Open(Main, "/ebills/overview");
        app.WaitForAssertion(() => app.Find($"tr[data-id='{Shop}']"), Wait);
        return app;
    }

    /// <summary>
    /// Takes the last matching footer button and skips it while disabled, so the wait also covers
    /// the step still loading.
    /// </summary>
    private static void Next(IRenderedComponent<App> app) =>
        app.WaitForAssertion(() => app.FindAll(".modal.show .modal-footer button").Last(b => b.TextContent.Contains(LocalResources.sNextButton) && !b.HasAttribute("disabled")).Click(), Wait);

    private static void PickIban(IRenderedComponent<App> app, string alias)
    {
        app.WaitForAssertion(() =>
        {
            // The box stays disabled while the wizard loads the accounts.
            var box = app.Find(".modal.show .select2-selection");
            Assert.Equal("false", box.GetAttribute("aria-disabled"));
            // WaitForAssertion reruns the whole block on failure; clicking an already expanded box
            // on a retry would close it again before the option could be picked.
            if (box.GetAttribute("aria-expanded") != "true")
                box.Click();
            app.FindAll(".modal.show .select2-results__option").First(o => o.TextContent.Contains(alias)).Click();
        }, Wait);
    }

    private void TypeOtp(IRenderedComponent<App> app, string code)
    {
        // The step has six boxes named code_1 to code_6, one digit each, so the code must have at
        // least six characters.
        for (var i = 0; i < 6; i++)
            Type(app, $".modal.show input[name=code_{i + 1}]", code[i].ToString());
    }

    private static List<string?> Values(IRenderedComponent<App> app) => app.FindAll(".modal.show input").Select(i => i.GetAttribute("value")).ToList();

    private static IElement Step(IRenderedComponent<App> app) => app.Find(".modal.show [data-kt-stepper-element=content].current");

    /// <summary>
    /// Last throws while no coded message has reached the phone yet, which a surrounding
    /// WaitForAssertion treats as a failed try and retries.
    /// </summary>
    private string SentCode() => Server.Services.GetRequiredService<Outbox>().Messages.Last(m => m.To == Phone && m.Code is not null).Code!;

    [Fact]
    public void A_bill_is_paid_from_the_card_through_the_five_steps()
    {
        var app = OpenOverview();
        // Read before paying, so the balance afterwards can be checked against amount plus
        // commission.
        var balance = Store.Read(d => d.BankAccounts.Single(a => a.Alias == "Business" && a.TaxpayerId == Main).AvailableBalance);

        // Step 1 checks the EpsilonPay user and opens step 2 with the bill's values.
        Click(app, "#card-widget-2 a[title]", "84.20");
        app.WaitForAssertion(() => Assert.Equal("84.20", app.Find(".modal.show input[name=Amount]").GetAttribute("value")), Wait);
        Assert.Equal("RF7831018000000170000015", app.Find(".modal.show input[name=PaymentCode]").GetAttribute("value"));
        Assert.Equal("MARINOU ELENI", app.Find(".modal.show input[name=ClientName]").GetAttribute("value"));

        // Step 2 to 3: the preview with the commission.
        PickIban(app, "Business");
        Next(app);
        // Recomputes the commission from the store's fee settings: fixed fee plus percent of
        // 84.20, capped at the maximum, rounded to cents; e.g. a fee of 0.50 and 1% give 0.50 +
        // 0.842 = 1.342, shown as 1.34 when under the cap.
        var commission = Store.Read(d => Math.Round(Math.Min(d.EpsilonPayCommission.FixedFee + 84.20m * d.EpsilonPayCommission.Percent / 100, d.EpsilonPayCommission.MaxFee), 2));
        app.WaitForAssertion(() => Assert.Contains($"{commission:N2} €", Values(app)), Wait);

        // Step 4: the code by SMS, with its countdown; a wrong code is refused.
        Next(app);
        app.WaitForAssertion(() => Assert.NotNull(SentCode()), Wait);
        app.WaitForAssertion(() => Assert.Contains("01:5", app.Find(".modal.show").TextContent), Wait);
        // Picks a code sure to differ from the sent one: "111111" when "000000" was sent, else
        // "000000".
        TypeOtp(app, SentCode() == "000000" ? "111111" : "000000");
        Click(app, ".modal.show .modal-footer button", LocalResources.sNextButton);
        See(app, "The code is not the one sent");
        Click(app, ".swal2-confirm");
        TypeOtp(app, SentCode());
        Click(app, ".modal.show .modal-footer button", LocalResources.sNextButton);

        // Step 5: paid, recorded, the receipt shown and downloadable.
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sClose, app.FindAll(".modal.show .modal-footer button").Last().TextContent), Wait);
        var payment = Store.Read(d => d.EpsilonPayPayments.Single(p => p.SupplierBillId == ShopBill));
        Assert.Equal(84.20m, payment.Amount);
        Assert.Equal("Completed", payment.Status);
        See(app, payment.ClearanceRef);
        // E.g. a balance of 1,000.00 with a 1.34 commission must become 1,000.00 - 84.20 - 1.34 =
        // 914.46.
        Assert.Equal(balance - 84.20m - commission, Store.Read(d => d.BankAccounts.Single(a => a.Alias == "Business" && a.TaxpayerId == Main).AvailableBalance));
        Assert.Equal(BillStatus.PaidByEpsilonPay, Store.Read(d => d.SupplierBills.Single(b => b.Id == ShopBill).Status));

        Click(app, $".modal.show button[title='{LocalResources.sDownload}']");
        // The download goes through a JS call whose second argument is the file name.
        app.WaitForAssertion(() => Assert.EndsWith(".pdf", (string)JSInterop.VerifyInvoke("EpsPdfMakeComponent.download").Arguments[1]!), Wait);

        // Closing hands the payment to the page, which shows the bill paid.
        Click(app, ".modal.show .modal-footer button", LocalResources.sClose);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPaidByEpsilonPay, app.Find($"tr[data-id='{Shop}']").TextContent), Wait);
    }

    [Theory]
    [InlineData(Refusal.ModuleOff)]
    [InlineData(Refusal.NotLoggedIn)]
    [InlineData(Refusal.NoCredentials)]
    public void Step_one_shows_what_the_user_must_do_when_epsilonpay_refuses(Refusal refusal)
    {
        // Changes the store before the overview opens, so step 1 finds EpsilonPay in the refused
        // state.
        RefuseEpsilonPay(refusal);
        var app = OpenOverview();

        Click(app, "#card-widget-2 a[title]", "84.20");

        switch (refusal)
        {
            case Refusal.ModuleOff:
                See(app, LocalResources.sEpsilonPayInactiveModuleTitle);
                See(app, LocalResources.sEpsilonPayActivateModule);
                break;
            case Refusal.NotLoggedIn:
                See(app, LocalResources.sEpsilonPayUserIsNotLoggedInNbgTitle);
                Click(app, ".modal.show button", LocalResources.sEpsilonPayLogin);
                // The login button opens a window; its first argument is the address, checked only
                // for holding "login".
                app.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["window.open"], i => ((string)i.Arguments[0]!).Contains("login")), Wait);
                break;
            case Refusal.NoCredentials:
                See(app, LocalResources.sEpsilonPayMissingCredentialsTitle);
                Click(app, ".modal.show button", LocalResources.sEpsilonPayInsertCredentials);
                // The account page it goes to opens its EpsilonPay tab at once.
                app.WaitForAssertion(() => Assert.Contains(((Bunit.TestDoubles.BunitNavigationManager)Navigation).History, h => h.Uri.EndsWith($"/account/overview/{Main}")), Wait);
                break;
        }
    }

    [Fact]
    public void Step_two_refuses_what_is_missing_or_invalid_and_step_three_a_payment_past_the_balance()
    {
        var app = OpenOverview();
        Click(app, $"tr[data-id='{Shop}'] a[data-action=EpsilonPay]");
        app.WaitForAssertion(() => Assert.Equal("84.20", app.Find(".modal.show input[name=Amount]").GetAttribute("value")), Wait);

        // No IBAN, an amount that is no amount, no payer name: refused, the wizard stays on step 2.
        Type(app, ".modal.show input[name=Amount]", "84,2,0");
        Type(app, ".modal.show input[name=ClientName]", "");
        Next(app);
        See(app, LocalResources.sInvalidAmount);
        // Splitting on the required message gives n + 1 pieces for n occurrences, so at least 3
        // pieces means both the IBAN and the payer name were flagged.
        Assert.True(app.FindAll(".modal.show").Single().TextContent.Split(LocalResources.sIsRequired).Length >= 3);
        // The amount field still being there shows the wizard stayed on step 2.
        Assert.NotEmpty(app.FindAll(".modal.show input[name=Amount]"));

        // The savings account cannot pay 84.20 and its commission.
        Type(app, ".modal.show input[name=Amount]", "84.20");
        Type(app, ".modal.show input[name=ClientName]", "MARINOU ELENI");
        PickIban(app, "Savings");
        Next(app);
        See(app, LocalResources.sInsufficientAccountBalanceTitle);
        Click(app, ".swal2-confirm");
        // The refused step recorded no payment for the bill.
        Assert.Empty(Store.Read(d => d.EpsilonPayPayments.Where(p => p.SupplierBillId == ShopBill).ToList()));

        // Closing after a change asks first.
        Type(app, ".modal.show input[name=Amount]", "50.00");
        Click(app, ".modal.show .btn-close");
        See(app, LocalResources.sEpsilonPayDialogOnCloseQuestion);
        Click(app, ".swal2-cancel");
        // Cancelling the question leaves the wizard open with its changes.
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".swal2-container")), Wait);
        Assert.NotEmpty(app.FindAll(".modal.show input[name=Amount]"));
        Click(app, ".modal.show .btn-close");
        Click(app, ".swal2-confirm");
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show input[name=Amount]")), Wait);
    }

    [Fact]
    public async Task Step_four_counts_down_and_when_the_time_runs_out_closes_the_wizard_instead_of_offering_the_resend()
    {
        var app = OpenOverview();
        var iban = Store.Read(d => d.BankAccounts.Single(a => a.Alias == "Business" && a.TaxpayerId == Main).Iban);
        Click(app, "#card-widget-2 a[title]", "84.20");
        PickIban(app, "Business");
        Next(app);
        // The preview shows the chosen IBAN, which marks step 3 as reached before moving on.
        app.WaitForAssertion(() => Assert.Contains(iban, Values(app)), Wait);
        Next(app);
        app.WaitForAssertion(() => Assert.NotNull(SentCode()), Wait);

        // The countdown starts at two minutes and runs down; meanwhile the resend is plain text.
        TimeSpan Left() => TimeSpan.ParseExact(Regex.Match(Step(app).TextContent, @"\d\d:\d\d").Value, @"mm\:ss", null);
        var first = TimeSpan.Zero;
        // Keeps the first reading of the countdown, between 1:50 and 2:00, so the next wait can
        // show it fell below that.
        app.WaitForAssertion(() => Assert.InRange(first = Left(), TimeSpan.FromSeconds(110), TimeSpan.FromMinutes(2)), Wait);
        app.WaitForAssertion(() => Assert.True(Left() < first), Wait);
        Assert.Contains(LocalResources.sResendOtp, Step(app).TextContent);
        // While the countdown runs, the resend text holds no link to click.
        Assert.Empty(Step(app).QuerySelectorAll("a"));

        // The wizard's timer cut to a second: when it runs out, the wizard says so and closes; no new code is sent.
        var wizard = app.FindComponents<BillPaymentsDialogWizard>().Single(w => w.FindAll(".modal.show").Any()).Instance;
        // The timer is a non-public property, reached through reflection so its length can be
        // shortened.
        var timer = (WizardTimer)typeof(BillPaymentsDialogWizard).GetProperty("Timer", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(wizard)!;
        // Runs on the renderer's dispatcher, where the wizard's own timer changes run, then
        // restarts the timer with one second left.
        await app.InvokeAsync(() => { timer.Length = TimeSpan.FromSeconds(1); timer.ResetSessionTimer(); });
        See(app, LocalResources.sOtpTimesUp);
        Assert.Empty(Step(app).QuerySelectorAll("a"));
        Click(app, ".swal2-confirm");
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show")), Wait);
        // Still exactly one coded message: running out closed the wizard without resending.
        Assert.Single(Server.Services.GetRequiredService<Outbox>().Messages, m => m.To == Phone && m.Code is not null);
        Assert.Empty(Store.Read(d => d.EpsilonPayPayments.Where(p => p.SupplierBillId == ShopBill).ToList()));

        // Opened again, the step starts with the last countdown at zero, so the resend is offered until the first tick:
        // the new code's timer alone is left to close the wizard.
        Click(app, "#card-widget-2 a[title]", "84.20");
        PickIban(app, "Business");
        Next(app);
        app.WaitForAssertion(() => Assert.Contains(iban, Values(app)), Wait);
        Next(app);
        // On reopening, the resend shows as a link, which the wait uses to know step 4 is reached.
        app.WaitForAssertion(() => Assert.NotEmpty(Step(app).QuerySelectorAll("a")), Wait);
        // Read from the same wizard instance again, so the check below covers the timer it holds
        // now.
        timer = (WizardTimer)typeof(BillPaymentsDialogWizard).GetProperty("Timer", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(wizard)!;
        Step(app).QuerySelector("a")!.Click();
        // Three codes in all: the first opening's, the second opening's and the resend's.
        app.WaitForAssertion(() => Assert.Equal(3, Server.Services.GetRequiredService<Outbox>().Messages.Count(m => m.To == Phone && m.Code is not null)), Wait);
        // The timer's OnTimerChanged backing field is expected to be null after the resend.
        Assert.Null(typeof(WizardTimer).GetField(nameof(WizardTimer.OnTimerChanged), BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(timer));
    }

    [Fact]
    public void Closing_without_a_change_closes_at_once()
    {
        var app = OpenOverview();
        Click(app, $"tr[data-id='{Shop}'] a[data-action=EpsilonPay]");
        app.WaitForAssertion(() => Assert.Equal("false", app.Find(".modal.show .select2-selection").GetAttribute("aria-disabled")), Wait);

        Click(app, ".modal.show .btn-close");

        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show")), Wait);
        Assert.Empty(app.FindAll(".swal2-container"));
    }

    [Theory]
    [InlineData("/ebills/bills", "62000000-0001-0000-0000-000000000015")]
    [InlineData("/ebills/providers/view", "62000000-0001-0000-0000-000000000015")]
    public void The_amount_of_a_payable_bill_opens_the_wizard_with_its_values(string route, string billId)
    {
        var app = Open(Main, route);

        // Both pages show the bill's amount as a link in its row, which opens the same wizard.
        app.WaitForAssertion(() => app.Find($"tr[data-id='{billId}'] a[title]").Click(), Wait);

        app.WaitForAssertion(() => Assert.Equal("84.20", app.Find(".modal.show input[name=Amount]").GetAttribute("value")), Wait);
        Assert.Equal("RF7831018000000170000015", app.Find(".modal.show input[name=PaymentCode]").GetAttribute("value"));
    }
}
