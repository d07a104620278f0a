using AngleSharp.Dom;
using Bunit;
using Common.Shared.AccServices.Enums.Debt;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Debts;

public class PaymentWizardTests : DebtsTest
{
    private const string Dialog = ".modal";

    /// <summary>The first unpaid installment, due this month, of an EFKA debt whose earlier installments are paid.</summary>
    private DebtInstallment Payable()
    {
        var installments = MyInstallments();
        var debts = MyDebts().Where(d => d.Type == DebtType.EfkaMainDebts).Select(d => d.Id).ToHashSet();
        return installments.Where(i => debts.Contains(i.DebtId) && DueIn(i, DateTimeOffset.Now) && i.PaidAmount < i.Amount && !i.MarkedPaidByUser)
            .First(i => installments.Where(o => o.DebtId == i.DebtId && o.InstallmentNum < i.InstallmentNum).All(o => o.PaidAmount >= o.Amount));
    }

    private static IElement Step(IRenderedComponent<App> app) => app.Find($"{Dialog}");

    /// <summary>The dialog's text with the values of its inputs.</summary>
    private static string Shown(IRenderedComponent<App> app) =>
        Step(app).TextContent + string.Join("|", Step(app).QuerySelectorAll("input").Select(i => i.GetAttribute("value")));

    private static void Next(IRenderedComponent<App> app) =>
        app.WaitForAssertion(() => app.FindAll($"{Dialog} .modal-footer button, {Dialog} button").Last(b => b.TextContent.Trim() == LocalResources.sNextButton && !b.HasAttribute("disabled")).Click(), Wait);

    private static void PickIban(IRenderedComponent<App> app, string iban)
    {
        app.WaitForAssertion(() =>
        {
            var box = app.Find($"{Dialog} .select2-selection");
            Assert.Equal("false", box.GetAttribute("aria-disabled"));
            if (box.GetAttribute("aria-expanded") != "true")
                box.Click();
            app.FindAll($"{Dialog} li.select2-results__option").First(li => li.GetAttribute("data-value") == iban).Click();
        }, Wait);
    }

    private void TypeCode(IRenderedComponent<App> app, string code)
    {
        for (var n = 1; n <= 6; n++)
        {
            var digit = code[n - 1].ToString();
            var name = $"code_{n}";
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name='{name}']").Input(digit), Wait);
            app.WaitForAssertion(() => app.Find($"{Dialog} input[name='{name}']").KeyUp(new KeyboardEventArgs { Key = digit }), Wait);
        }
    }

    private string SentCode() => Server.Services.GetRequiredService<Outbox>().Messages.Last().Code!;

    private IRenderedComponent<App> OpenWizard(DebtInstallment installment)
    {
        // The culture the app runs in (the wizard checks amounts in it), as the browser's storage gives it.
        JSInterop.Setup<string>("applicationCulture.get").SetResult(System.Globalization.CultureInfo.CurrentCulture.Name);
        var app = Open("/debts/overview");
        app.WaitForAssertion(() => Row(app, installment.Id).QuerySelector("a[class='text-hover-primary']")!.Click(), Wait);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sIBANAccount, Step(app).TextContent), Wait);
        return app;
    }

    [Fact]
    public void An_installment_is_paid_from_its_amount_through_iban_preview_and_otp_and_shows_as_paid()
    {
        var installment = Payable();
        var account = Store.Read(d => DataStore.Copy(d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000)));
        var amount = installment.Amount - installment.PaidAmount;
        var commission = Store.Read(d => Math.Min(d.EpsilonPayCommission.MaxFee, Math.Round(d.EpsilonPayCommission.FixedFee + amount * d.EpsilonPayCommission.Percent / 100, 2)));
        var app = OpenWizard(installment);

        PickIban(app, account.Iban);
        Next(app);
        app.WaitForAssertion(() => Assert.Contains($"{commission:N2} €", Shown(app)), Wait);

        Next(app);
        app.WaitForAssertion(() => Assert.Contains(Server.Services.GetRequiredService<Outbox>().Messages, m => m.Text.Contains(amount.ToString("N2", System.Globalization.CultureInfo.InvariantCulture))), Wait);
        TypeCode(app, SentCode());
        Next(app);

        app.WaitForAssertion(() =>
        {
            var payment = Store.Read(d => d.EpsilonPayPayments.Single(p => p.DebtInstallmentId == installment.Id));
            Assert.Equal(amount, payment.Amount);
            Assert.Contains(payment.ClearanceRef, Shown(app));
            Assert.Equal(DebtInstallmentStatus.PaidByEpsilonPay, Store.Read(d => d.DebtInstallments.Single(i => i.Id == installment.Id).Status));
            Assert.Equal(account.AvailableBalance - amount - commission, Store.Read(d => d.BankAccounts.Single(a => a.Id == account.Id).AvailableBalance));
        }, Wait);

        app.WaitForAssertion(() => app.Find($"{Dialog} button[title='{LocalResources.sDownload}']").Click(), Wait);
        app.WaitForAssertion(() => Assert.EndsWith(".pdf", (string)JSInterop.VerifyInvoke("EpsPdfMakeComponent.download").Arguments[1]!), Wait);

        app.WaitForAssertion(() => app.FindAll($"{Dialog} button").Last(b => b.TextContent.Trim() == LocalResources.sClose).Click(), Wait);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPaidByEpsilonPay, Row(app, installment.Id).TextContent), Wait);
    }

    [Fact]
    public void An_account_too_poor_for_amount_and_commission_and_a_wrong_code_are_refused()
    {
        var installment = Payable();
        var poor = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance < installment.Amount));
        var rich = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > 1000));
        var alerts = Services.GetRequiredService<Metronic.Services.Interfaces.ISweetAlertService>();
        var app = OpenWizard(installment);

        PickIban(app, poor.Iban);
        Next(app);
        app.WaitForAssertion(() => Assert.Contains(alerts.Alerts, a => a.Title == LocalResources.sInsufficientAccountBalanceTitle), Wait);
        alerts.Close(alerts.Alerts.Single(), true);

        PickIban(app, rich.Iban);
        Next(app);
        Next(app);
        app.WaitForAssertion(() => Assert.NotEmpty(Server.Services.GetRequiredService<Outbox>().Messages), Wait);
        var wrong = SentCode() == "000000" ? "111111" : "000000";
        TypeCode(app, wrong);
        Next(app);
        app.WaitForAssertion(() => Assert.Contains(alerts.Alerts, a => a.Title == Common.Localization.GlobalResources.sError), Wait);
        Assert.DoesNotContain(Store.Read(d => d.EpsilonPayPayments.ToList()), p => p.DebtInstallmentId == installment.Id);
    }
}
