/*
 * Tests the debts overview page: its payment plan of installments for a period and the widgets
 * showing the open amount. OpenDue is the reference total for a month. It sums Amount minus
 * PaidAmount over installments whose shown status is not a paid one and that still owe something.
 * The tests cover the default month, the period and service filters with reset, the copy and view
 * actions, and marking paid and unpaid. They include the refusal to discard a payment made through
 * the wizard. The last test checks the reload after a Debts sync run by SyncRunner.
 */
using Bunit;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Server.Services;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Debts;

public class OverviewTests : DebtsTest
{
    /// <summary>
    /// Statuses treated as settled; Zero is among them, so those installments never add to an open
    /// total.
    /// </summary>
    private static readonly DebtInstallmentStatus[] PaidStatuses =
        [DebtInstallmentStatus.Paid, DebtInstallmentStatus.PaidByUser, DebtInstallmentStatus.PaidByEpsilonPay, DebtInstallmentStatus.Zero];

    /// <summary>
    /// Uses Shown rather than Status, so the displayed status decides; an installment with Amount
    /// 100 and PaidAmount 40 that is shown unpaid adds 60, a fully paid one adds nothing.
    /// </summary>
    private decimal OpenDue(DateTimeOffset month) => MyInstallments()
        .Where(i => DueIn(i, month) && !PaidStatuses.Contains(Shown(i)) && i.Amount > i.PaidAmount).Sum(i => i.Amount - i.PaidAmount);

    [Fact]
    public void The_plan_shows_this_months_installments_and_the_widgets_their_open_amount()
    {
        var now = DateTimeOffset.Now;
        // Every installment due this month is expected in the plan, paid or not.
        var due = MyInstallments().Where(i => DueIn(i, now)).Select(i => i.Id.ToString()).ToList();
        var app = Open("/debts/overview");

        app.WaitForAssertion(() =>
        {
            Assert.Equal(due.OrderBy(x => x), RowIds(app).OrderBy(x => x));
            // The widget amount uses N2 in the current culture followed by a space and the euro
            // sign.
            Assert.Contains($"{OpenDue(now):N2} €", Text(app));
            Assert.Contains($"{LocalResources.sAmountUntil} {now.ToString("MMMM")}", Text(app));
        }, Wait);
        // The rows come ordered by due date.
        var dates = MyInstallments().ToDictionary(i => i.Id.ToString(), i => i.DueDate);
        // Row order is checked by mapping each row Id to its due date and requiring that sequence
        // to be already sorted.
        Assert.Equal(RowIds(app).Select(id => dates[id]).OrderBy(d => d), RowIds(app).Select(id => dates[id]));
    }

    [Fact]
    public void The_period_and_service_filters_apply_to_plan_and_widgets_and_reset_goes_back_to_this_month()
    {
        var next = DateTimeOffset.Now.AddMonths(1);
        var app = Open("/debts/overview");

        Pick(app, "#debts-overview-fmenu .mb-5", LocalResources.sNextMonth);
        Button(app, "#debts-overview-fmenu", "Apply");
        var nextIds = MyInstallments().Where(i => DueIn(i, next)).Select(i => i.Id.ToString()).OrderBy(x => x).ToList();
        app.WaitForAssertion(() =>
        {
            Assert.Equal(nextIds, RowIds(app).OrderBy(x => x));
            Assert.Contains($"{OpenDue(next):N2} €", Text(app));
        }, Wait);

        // Debt Ids of the chosen type, used to keep only installments of those debts.
        var keao = MyDebts().Where(d => d.Type == DebtType.KeaoOnRegulation).Select(d => d.Id).ToHashSet();
        Pick(app, "#debts-overview-fmenu .mb-7", LocalResources.sKeaoOnRegulation);
        Button(app, "#debts-overview-fmenu", "Apply");
        // The service filter combines with the next-month period still picked, so both conditions
        // apply.
        var keaoIds = MyInstallments().Where(i => DueIn(i, next) && keao.Contains(i.DebtId)).Select(i => i.Id.ToString()).ToList();
        app.WaitForAssertion(() => Assert.Equal(keaoIds, RowIds(app)), Wait);

        Button(app, "#debts-overview-fmenu", "Reset");
        // Reset goes back to this month, whatever period was picked.
        var thisMonth = MyInstallments().Where(i => DueIn(i, DateTimeOffset.Now)).Select(i => i.Id.ToString()).OrderBy(x => x).ToList();
        app.WaitForAssertion(() =>
        {
            Assert.Equal(thisMonth, RowIds(app).OrderBy(x => x));
            Assert.Contains(LocalResources.sThisMonth, app.Find("#debts-overview-fmenu .select2-selection__rendered").TextContent);
        }, Wait);
    }

    [Fact]
    public void Copy_puts_the_payment_code_on_the_clipboard_and_view_opens_the_debt()
    {
        var installment = MyInstallments().First(i => DueIn(i, DateTimeOffset.Now));
        var debt = MyDebts().Single(d => d.Id == installment.DebtId);
        var app = Open("/debts/overview");

        Action(app, installment.Id, "copy");
        app.WaitForAssertion(() =>
        {
            // VerifyInvoke throws while the clipboard call has not happened, so the assertion is
            // retried until it has.
            Assert.Equal(debt.PaymentCode, JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
            Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Kind == AlertKind.Success && t.Message == LocalResources.sCopied);
        }, Wait);

        Action(app, installment.Id, "view");
        app.WaitForAssertion(() => Assert.EndsWith($"/debts/view?debtId={debt.Id}&status=2", Navigation.Uri), Wait);
    }

    [Fact]
    public void Mark_paid_and_unpaid_write_the_users_mark_and_an_epsilonpay_payment_may_not_be_discarded()
    {
        var now = DateTimeOffset.Now;
        // The installment must not already carry the user's mark nor a paid status, so marking it
        // paid changes both the flag and the total.
        var pending = MyInstallments().First(i => DueIn(i, now) && !i.MarkedPaidByUser && !PaidStatuses.Contains(i.Status));
        var before = OpenDue(now);
        var app = Open("/debts/overview");

        Action(app, pending.Id, "markAsPaid");
        app.WaitForAssertion(() =>
        {
            Assert.True(Store.Read(d => d.DebtInstallments.Single(i => i.Id == pending.Id).MarkedPaidByUser));
            Assert.Contains(LocalResources.sPaidByUser, Row(app, pending.Id).TextContent);
            // The open total must drop by exactly this installment's remainder.
            Assert.Contains($"{before - (pending.Amount - pending.PaidAmount):N2} €", Text(app));
        }, Wait);

        Action(app, pending.Id, "markAsUnPaid");
        app.WaitForAssertion(() =>
        {
            Assert.False(Store.Read(d => d.DebtInstallments.Single(i => i.Id == pending.Id).MarkedPaidByUser));
            Assert.DoesNotContain(LocalResources.sPaidByUser, Row(app, pending.Id).TextContent);
            Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Message == LocalResources.sPaymentDiscarded);
        }, Wait);

        Pick(app, "#debts-overview-fmenu .mb-5", LocalResources.sPreviousMonth);
        Button(app, "#debts-overview-fmenu", "Apply");
        // Needs a previous-month installment with the status a wizard payment writes; First throws
        // if the seed has none.
        var epaid = MyInstallments().First(i => DueIn(i, now.AddMonths(-1)) && i.Status == DebtInstallmentStatus.PaidByEpsilonPay);
        Action(app, epaid.Id, "markAsUnPaid");
        app.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<ISweetAlertService>().Alerts,
            a => a.Kind == AlertKind.Info && a.Message == LocalResources.sDiscardPaymentActionNotAllowed), Wait);
        // The refusal leaves the stored status as it was.
        Assert.Equal(DebtInstallmentStatus.PaidByEpsilonPay, Store.Read(d => d.DebtInstallments.Single(i => i.Id == epaid.Id).Status));
    }

    [Fact]
    public async Task A_finished_debts_sync_reloads_the_plan_and_the_widgets()
    {
        var now = DateTimeOffset.Now;
        var pending = MyInstallments().First(i => DueIn(i, now) && !PaidStatuses.Contains(Shown(i)));
        var before = OpenDue(now);
        var app = Open("/debts/overview");
        app.WaitForAssertion(() => Assert.Contains($"{before:N2} €", Text(app)), Wait);

        // Awaiting the run means the step below has written the payment before the page is
        // checked.
        await Server.Services.GetRequiredService<SyncRunner>().Start(ActiveTaxpayer, new SyncStep(SyncType.Debts, context =>
        {
            context.Store.Write(d =>
            {
                var i = d.DebtInstallments.Single(x => x.Id == pending.Id);
                // Paying the full amount leaves no remainder, so the installment drops out of
                // OpenDue.
                i.PaidAmount = i.Amount;
                i.Status = DebtInstallmentStatus.Paid;
            });
            return context.Report("One installment paid.");
        }));

        app.WaitForAssertion(() =>
        {
            Assert.Contains(LocalResources.sPaid, Row(app, pending.Id).TextContent);
            // The widget total drops by the remainder the installment had before the sync.
            Assert.Contains($"{before - (pending.Amount - pending.PaidAmount):N2} €", Text(app));
        }, Wait);
    }
}
