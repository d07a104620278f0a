/*
 * Drives the debt payment wizard end to end through the rendered app with bUnit. Helpers open the
 * wizard from an installment's row, pick an IBAN in the select2 box, press the enabled Next button
 * and type the six-digit code. The tests then read the server store, the outbox of sent messages
 * and the alert service to check what each step did. Every UI action is wrapped in
 * WaitForAssertion, so it retries until the asynchronous render catches up or Wait runs out. A
 * payment passes its steps in order: IBAN, preview with the commission, code, receipt.
 */
using System.Reflection;
using AngleSharp.Dom;
using Bunit;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.Scrapers.Enums.Keao;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Client.Widgets.Dialogs.Debts;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Debts;

public class PaymentWizardTests : DebtsTest
{
    /// <summary>
    /// Every selector starts with this prefix, so buttons and inputs of the page behind the dialog
    /// are not matched.
    /// </summary>
    private const string Dialog = ".modal";
    /// <summary>The content of the wizard's current step.</summary>
    private const string Current = ".modal [data-kt-stepper-element=content].current";

    /// <summary>The first unpaid installment, due this month, of an EFKA debt whose earlier installments are paid.</summary>
    private DebtInstallment Payable()
    {
        // The list is read once, so the inner check over earlier installments scans the same data
        // as the outer filter.
        var installments = MyInstallments();
        // The ids go into a set, so the check made for each installment is a hash lookup.
        var debts = MyDebts().Where(d => d.Type == DebtType.EfkaMainDebts).Select(d => d.Id).ToHashSet();
        // An installment qualifies only if every earlier-numbered installment of its debt is fully
        // paid. For example, with installments 1 and 2 paid and 3 unpaid and due, 3 is picked; if
        // 2 is only partly paid, 3 is skipped. First throws InvalidOperationException when the
        // data holds no such installment, which fails the test before any UI is opened.
        return installments.Where(i => debts.Contains(i.DebtId) && DueIn(i, DateTimeOffset.Now) && i.PaidAmount < i.Amount && !i.MarkedPaidByUser)
            .First(i => installments.Where(o => o.DebtId == i.DebtId && o.InstallmentNum < i.InstallmentNum).All(o => o.PaidAmount >= o.Amount));
    }

    /// <summary>
    /// Returns the whole dialog rather than the current step, so text from its header and footer is
    /// included.
    /// </summary>
    private static IElement Step(IRenderedComponent<App> app) => app.Find($"{Dialog}");

    /// <summary>The dialog's text with the values of its inputs.</summary>
    private static string Shown(IRenderedComponent<App> app) =>
        Step(app).TextContent + string.Join("|", Step(app).QuerySelectorAll("input").Select(i => i.GetAttribute("value")));

    /// <summary>
    /// Clicks the last button with the localized Next text and no disabled attribute. While that
    /// button is disabled or absent, Last throws and WaitForAssertion retries until Wait runs out.
    /// </summary>
    private static void Next(IRenderedComponent<App> app) =>
        app.WaitForAssertion(() => app.FindAll($"{Dialog} .modal-footer button, {Dialog} button").Last(b => b.TextContent.Trim() == LocalResources.sNextButton && !b.HasAttribute("disabled")).Click(), Wait);

    private static void PickIban(IRenderedComponent<App> app, string iban)
    {
        app.WaitForAssertion(() =>
        {
            var box = app.Find($"{Dialog} .select2-selection");
            // While the box reports itself disabled the assertion fails and the block retries, so
            // nothing is clicked before the accounts are ready.
            Assert.Equal("false", box.GetAttribute("aria-disabled"));
            // The list is opened only when it is not already expanded, so a retry does not toggle
            // it shut.
            if (box.GetAttribute("aria-expanded") != "true")
                box.Click();
            // The option is matched by its data-value, which must equal the IBAN exactly.
            app.FindAll($"{Dialog} li.select2-results__option").First(li => li.GetAttribute("data-value") == iban).Click();
        }, Wait);
    }

    private void TypeCode(IRenderedComponent<App> app, string code)
    {
        // The code must have at least six characters; a shorter one throws
        // IndexOutOfRangeException at the first missing digit.
        for (var n = 1; n <= 6; n++)
        {
            var digit = code[n - 1].ToString();
            var name = $"code_{n}";
            // Each box first gets its digit through an input event and then a key-up with the same
            // key. Each action is retried on its own, so a box that renders late is still filled.
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name='{name}']").Input(digit), Wait);
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name='{name}']").KeyUp(new KeyboardEventArgs { Key = digit }), Wait);
        }
    }

    /// <summary>Waits until step 2 shows its inputs and its Next button is enabled.</summary>
    private static void OnStepTwo(IRenderedComponent<App> app) => app.WaitForAssertion(() =>
    {
        // Finding the Amount input inside the current step shows that step two is the active one,
        // not merely rendered.
        Assert.NotNull(app.Find($"{Current} input[name=Amount]"));
        Assert.Contains(app.FindAll($"{Dialog} .modal-footer button"), b => b.TextContent.Trim() == LocalResources.sNextButton && !b.HasAttribute("disabled"));
    }, Wait);

    /// <summary>
    /// Takes the latest outbox message; the null-forgiving operator only silences the compiler, so
    /// a message without a code yields null here.
    /// </summary>
    private string SentCode() => Server.Services.GetRequiredService<Outbox>().Messages.Last().Code!;

    private IRenderedComponent<App> OpenWizard(DebtInstallment installment)
    {
        // The culture the app runs in (the wizard checks amounts in it), as the browser's storage gives it.
        JSInterop.Setup<string>("applicationCulture.get").SetResult(System.Globalization.CultureInfo.CurrentCulture.Name);
        var app = Open("/debts/overview");
        // The attribute selector matches the whole class value, so only a link whose class is
        // exactly text-hover-primary is clicked to open the wizard.
        app.WaitForAssertion(() => Row(app, installment.Id).QuerySelector("a[class='text-hover-primary']")!.Click(), Wait);
        // The IBAN label showing in the dialog is the sign that the wizard has reached its account
        // step.
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sIBANAccount, Step(app).TextContent), Wait);
        return app;
    }

    [Fact]
    public void An_installment_is_paid_from_its_amount_through_iban_preview_and_otp_and_shows_as_paid()
    {
        var installment = Payable();
        // Only an account of the active taxpayer with more than 1000 available is used, so it can
        // cover the amount and the commission.
        var account = Store.Read(d => DataStore.Copy(d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000)));
        // The payment covers what is still owed: for example, 250.00 less 100.00 already paid
        // gives 150.00.
        var amount = installment.Amount - installment.PaidAmount;
        // The expected commission is the fixed fee plus the percent of the amount, rounded to
        // cents and capped at the maximum. For example, a fee of 1.00 plus 0.5 % of 150.00 gives
        // 1.75, and a maximum of 1.50 makes it 1.50.
        var commission = Store.Read(d => Math.Min(d.EpsilonPayCommission.MaxFee, Math.Round(d.EpsilonPayCommission.FixedFee + amount * d.EpsilonPayCommission.Percent / 100, 2)));
        var app = OpenWizard(installment);

        PickIban(app, account.Iban);
        Next(app);
        // The preview must show the commission formatted N2 in the current culture with a euro
        // sign, either in its text or in an input's value.
        app.WaitForAssertion(() => Assert.Contains($"{commission:N2} €", Shown(app)), Wait);

        Next(app);
        // Pressing Next on the preview sends a message whose text carries the amount in invariant
        // N2, such as "1,234.50" for 1234.5. The code is read only once that message exists.
        app.WaitForAssertion(() => Assert.Contains(Server.Services.GetRequiredService<Outbox>().Messages, m => m.Text.Contains(amount.ToString("N2", System.Globalization.CultureInfo.InvariantCulture))), Wait);
        TypeCode(app, SentCode());
        Next(app);

        app.WaitForAssertion(() =>
        {
            // Single also asserts that exactly one payment was recorded for the installment.
            var payment = Store.Read(d => d.EpsilonPayPayments.Single(p => p.DebtInstallmentId == installment.Id));
            Assert.Equal(amount, payment.Amount);
            Assert.Contains(payment.ClearanceRef, Shown(app));
            Assert.Equal(DebtInstallmentStatus.PaidByEpsilonPay, Store.Read(d => d.DebtInstallments.Single(i => i.Id == installment.Id).Status));
            // The account loses both the amount and the commission: 1500.00 − 150.00 − 1.50 leaves
            // 1348.50.
            Assert.Equal(account.AvailableBalance - amount - commission, Store.Read(d => d.BankAccounts.Single(a => a.Id == account.Id).AvailableBalance));
        }, Wait);

        app.WaitForAssertion(() => app.Find($"{Dialog} button[title='{LocalResources.sDownload}']").Click(), Wait);
        // The download call's second argument is the file name, which must end in ".pdf".
        app.WaitForAssertion(() => Assert.EndsWith(".pdf", (string)JSInterop.VerifyInvoke("EpsPdfMakeComponent.download").Arguments[1]!), Wait);

        app.WaitForAssertion(() => app.FindAll($"{Dialog} button").Last(b => b.TextContent.Trim() == LocalResources.sClose).Click(), Wait);
        // After Close, the installment's row on the overview shows the paid-by-service label.
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPaidByEpsilonPay, Row(app, installment.Id).TextContent), Wait);
    }

    [Fact]
    public void An_account_too_poor_for_amount_and_commission_and_a_wrong_code_are_refused()
    {
        var installment = Payable();
        // Any account with less than the full installment amount serves as the poor one; First
        // throws if the data holds none.
        var poor = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance < installment.Amount));
        var rich = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000));
        var alerts = Services.GetRequiredService<Metronic.Services.Interfaces.ISweetAlertService>();
        var app = OpenWizard(installment);

        PickIban(app, poor.Iban);
        Next(app);
        app.WaitForAssertion(() => Assert.Contains(alerts.Alerts, a => a.Title == LocalResources.sInsufficientAccountBalanceTitle), Wait);
        // Single asserts that exactly one alert is open. Closing it lets the wizard take the next
        // IBAN.
        alerts.Close(alerts.Alerts.Single(), true);

        PickIban(app, rich.Iban);
        Next(app);
        // The first press moves from the IBAN step to the preview, and the second from the preview
        // to the code step, which sends the code.
        Next(app);
        app.WaitForAssertion(() => Assert.NotEmpty(Server.Services.GetRequiredService<Outbox>().Messages), Wait);
        // The typed code always differs from the one sent: "111111" when the sent code is
        // "000000", otherwise "000000".
        var wrong = SentCode() == "000000" ? "111111" : "000000";
        TypeCode(app, wrong);
        Next(app);
        app.WaitForAssertion(() => Assert.Contains(alerts.Alerts, a => a.Title == Common.Localization.GlobalResources.sError), Wait);
        // A refused code leaves no payment for the installment in the store.
        Assert.DoesNotContain(Store.Read(d => d.EpsilonPayPayments.ToList()), p => p.DebtInstallmentId == installment.Id);
    }

    [Theory]
    [InlineData(Refusal.ModuleOff)]
    [InlineData(Refusal.NotLoggedIn)]
    [InlineData(Refusal.NoCredentials)]
    public void Step_one_shows_what_the_user_must_do_when_epsilonpay_refuses(Refusal refusal)
    {
        // The refusal is set before the wizard opens, so step one meets it at once.
        RefuseEpsilonPay(refusal);
        var app = OpenWizard(Payable());

        // Each refusal has its own alert title and the button that resolves it; NoCredentials
        // falls to the default arm.
        var (title, button) = refusal switch
        {
            Refusal.ModuleOff => (LocalResources.sEpsilonPayInactiveModuleTitle, LocalResources.sEpsilonPayActivateModule),
            Refusal.NotLoggedIn => (LocalResources.sEpsilonPayUserIsNotLoggedInNbgTitle, LocalResources.sEpsilonPayLogin),
            _ => (LocalResources.sEpsilonPayMissingCredentialsTitle, LocalResources.sEpsilonPayInsertCredentials),
        };
        app.WaitForAssertion(() => Assert.Contains(title, Step(app).TextContent), Wait);
        Button(app, Dialog, button);

        // Missing credentials navigate inside the app to the active taxpayer's account overview.
        // The other two cases open a window whose URL contains "account" for the inactive module
        // or "login" for the missing login.
        if (refusal == Refusal.NoCredentials)
            app.WaitForAssertion(() => Assert.Contains(((Bunit.TestDoubles.BunitNavigationManager)Navigation).History, h => h.Uri.EndsWith($"/account/overview/{ActiveTaxpayer}")), Wait);
        else
            app.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["window.open"],
                i => ((string)i.Arguments[0]!).Contains(refusal == Refusal.ModuleOff ? "account" : "login")), Wait);
    }

    [Theory]
    [InlineData("IbanList", null)]
    [InlineData("Amount", "12,3,4")]
    [InlineData("ClientName", "")]
    public void Step_two_refuses_no_iban_an_amount_that_is_no_amount_and_no_payer_name(string field, string? value)
    {
        var rich = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000));
        var app = OpenWizard(Payable());
        OnStepTwo(app);
        // With a null value no IBAN is picked, so the missing IBAN is the fault under test.
        // Otherwise an IBAN is picked first, so the checked error comes from the typed field.
        if (value is not null)
        {
            PickIban(app, rich.Iban);
            // Input replaces the field's text; the empty string clears the payer name.
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name={field}]").Input(value), Wait);
        }

        Next(app);

        // An unparsable amount gets the invalid-amount message, while a missing IBAN or name gets
        // the required message.
        var error = field == "Amount" ? LocalResources.sInvalidAmount : LocalResources.sIsRequired;
        // The message is read from the element tagged with the field's name inside the current
        // step, and it must match exactly.
        app.WaitForAssertion(() => Assert.Equal(error, app.Find($"{Current} [data-field={field}]").TextContent), Wait);
        // Checking step two again proves that the refusal kept the wizard there.
        OnStepTwo(app);
    }

    [Fact]
    public void An_aade_installment_opened_from_its_debts_page_reaches_step_two_with_its_amount_and_payment_code()
    {
        var debts = MyDebts().Where(d => d.Type == DebtType.AadeCurrent && d.Status == RegulatedStatus.Open).ToDictionary(d => d.Id);
        // The installment must belong to an open debt of that type, still owe money, and be shown
        // as pending, expiring or overdue.
        var installment = MyInstallments().First(i => debts.ContainsKey(i.DebtId) && i.PaidAmount < i.Amount
            && Shown(i) is DebtInstallmentStatus.Pending or DebtInstallmentStatus.PendingExpiring or DebtInstallmentStatus.Overdue);
        JSInterop.Setup<string>("applicationCulture.get").SetResult(System.Globalization.CultureInfo.CurrentCulture.Name);
        // The wizard is opened from the debt's own page rather than from the overview.
        var app = Open($"/debts/view?debtId={installment.DebtId}");

        app.WaitForAssertion(() => Row(app, installment.Id).QuerySelector("a[class='text-hover-primary']")!.Click(), Wait);

        // From this page the wizard comes up directly on step two.
        OnStepTwo(app);
        // Amount is prefilled with the remaining balance, formatted N2 in the current culture, and
        // the payment code is taken from the debt.
        Assert.Equal((installment.Amount - installment.PaidAmount).ToString("N2"), app.Find($"{Current} input[name=Amount]").GetAttribute("value"));
        Assert.Equal(debts[installment.DebtId].PaymentCode, app.Find($"{Current} input[name=PaymentCode]").GetAttribute("value"));
        Assert.Empty(Services.GetRequiredService<Metronic.Services.Interfaces.ISweetAlertService>().Alerts);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Closing_asks_first_only_when_something_was_changed(bool changed)
    {
        var alerts = Services.GetRequiredService<Metronic.Services.Interfaces.ISweetAlertService>();
        var app = OpenWizard(Payable());
        OnStepTwo(app);

        if (changed)
        {
            // Typing into Amount counts as a change, so closing now asks first.
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name=Amount]").Input("1"), Wait);
            app.WaitForAssertion(() => app.Find(".modal.show .btn-close").Click(), Wait);
            app.WaitForAssertion(() => Assert.Contains(LocalResources.sEpsilonPayDialogOnCloseQuestion, app.Find(".swal2-container").TextContent), Wait);
            // Cancelling the question keeps the dialog open, with the typed "1" still in place.
            app.WaitForAssertion(() => app.Find(".swal2-cancel").Click(), Wait);
            app.WaitForAssertion(() =>
            {
                Assert.Empty(app.FindAll(".swal2-container"));
                Assert.NotEmpty(app.FindAll(".modal.show"));
                Assert.Equal("1", app.Find($"{Current} input[name=Amount]").GetAttribute("value"));
            }, Wait);
            app.WaitForAssertion(() => app.Find(".modal.show .btn-close").Click(), Wait);
            // Confirming closes the dialog and drops the change.
            app.WaitForAssertion(() => app.Find(".swal2-confirm").Click(), Wait);
        }
        else
            app.WaitForAssertion(() => app.Find(".modal.show .btn-close").Click(), Wait);

        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show")), Wait);
        // In either path, the alert service ends with no alerts.
        Assert.Empty(alerts.Alerts);
    }

    [Fact]
    public async Task Step_four_offers_a_new_code_only_once_its_countdown_runs_out_and_the_new_code_pays()
    {
        var installment = Payable();
        var rich = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000));
        var outbox = Server.Services.GetRequiredService<Outbox>();
        var app = OpenWizard(installment);
        // The resend is the last element of its text (the title above it reads the same in English).
        IElement Resend() => app.FindAll($"{Current} span, {Current} a").Last(e => e.TextContent.Trim() == LocalResources.sResendOtp);
        PickIban(app, rich.Iban);
        Next(app);
        Next(app);

        // Two minutes to type the code; until they run out the resend is plain text.
        app.WaitForAssertion(() =>
        {
            // Exactly one code has been sent. "01:5" matches 01:50 to 01:59, the first ten seconds
            // of the two minutes.
            Assert.Single(outbox.Messages);
            Assert.Contains("01:5", Step(app).TextContent);
            Assert.Equal("SPAN", Resend().TagName);
        }, Wait);

        var wizard = app.FindComponent<DebtsPaymentsDialogWizard>().Instance;
        // Timer is a non-public property read by reflection. If GetProperty finds nothing, it
        // returns null and the call throws NullReferenceException.
        var timer = (Metronic.Services.WizardTimer)typeof(DebtsPaymentsDialogWizard).GetProperty("Timer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(wizard)!;
        // The one-second length and the restart run on the renderer's dispatcher through
        // InvokeAsync, so the countdown ends well within Wait.
        await app.InvokeAsync(() => { timer.Length = TimeSpan.FromSeconds(1); timer.ResetSessionTimer(); });

        // Run out, the wizard stays on step 4 and the resend becomes a link that sends a new code, which pays.
        app.WaitForAssertion(() =>
        {
            Assert.Contains("00:00", Step(app).TextContent);
            Assert.NotNull(app.Find($"{Current} input[name=code_1]"));
            Assert.Equal("A", Resend().TagName);
            // The click is inside the retried block after the assertions, so it happens only once
            // the link is rendered.
            Resend().Click();
        }, Wait);
        app.WaitForAssertion(() =>
        {
            // A second message means a new code was sent, and the countdown has restarted near two
            // minutes.
            Assert.Equal(2, outbox.Messages.Count);
            Assert.Contains("01:5", Step(app).TextContent);
        }, Wait);
        // SentCode now returns the newer code; paying with it proves that the new code is
        // accepted.
        TypeCode(app, SentCode());
        Next(app);
        app.WaitForAssertion(() => Assert.Equal(DebtInstallmentStatus.PaidByEpsilonPay, Store.Read(d => d.DebtInstallments.Single(i => i.Id == installment.Id).Status)), Wait);
    }
}
