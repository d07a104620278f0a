/*
 * Checks the debts view page through the rendered app: which debt it selects with and without a
 * debt id, and how the toolbar and details selects filter the debt and installment lists. It also
 * checks how marking an installment paid or unpaid by the user changes the store, the toast and
 * alert services, and the rows shown. Rows are compared by the id strings that RowIds returns for
 * a container.
 */
using Bunit;
using Common.Shared.Scrapers.Enums.Keao;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Debts;

public class ViewTests : DebtsTest
{
    /// <summary>
    /// The container holding the selected debt's details and its installment rows.
    /// </summary>
    private const string Details = "#ContactList-CardBody-Debt-Id";

    /// <summary>
    /// The shown statuses of an installment still owed; by default, the details list shows only
    /// these.
    /// </summary>
    private static readonly DebtInstallmentStatus[] OpenStatuses =
        [DebtInstallmentStatus.Pending, DebtInstallmentStatus.PendingExpiring, DebtInstallmentStatus.Overdue];

    /// <summary>
    /// Returns ids as strings, in MyInstallments order, so they compare directly with RowIds.
    /// </summary>
    private List<string> OpenInstallments(Guid debtId) =>
        MyInstallments().Where(i => i.DebtId == debtId && OpenStatuses.Contains(Shown(i))).Select(i => i.Id.ToString()).ToList();

    [Fact]
    public void Without_a_debt_the_first_open_one_is_shown_with_its_progress_and_open_installments()
    {
        var debts = MyDebts();
        var first = debts.First(d => d.Status == RegulatedStatus.Open);
        // The remaining balance is the sum of what each of the debt's installments still owes.
        var balance = MyInstallments().Where(i => i.DebtId == first.Id).Sum(i => i.Amount - i.PaidAmount);
        var app = Open("/debts/view");

        app.WaitForAssertion(() =>
        {
            // The debt list must hold exactly the open debts, in the same order.
            Assert.Equal(debts.Where(d => d.Status == RegulatedStatus.Open).Select(d => d.Id.ToString()), RowIds(app, ".col-xl-4"));
            var details = app.Find(Details).TextContent;
            Assert.Contains(first.Description, details);
            Assert.Contains(first.PaymentCode, details);
            // Progress is the paid share of the initial amount: an initial 1000.00 with 250.00
            // left shows 75.00 % and 750.00 €.
            Assert.Contains($"{(first.InitialAmount - balance) / first.InitialAmount * 100:0.00} %", details);
            Assert.Contains($"{first.InitialAmount - balance:N2} €", details);
            // Only open installments are listed by default.
            Assert.Equal(OpenInstallments(first.Id), RowIds(app, Details));
        }, Wait);
    }

    [Fact]
    public void A_debt_given_by_id_is_selected_and_the_selects_show_all_debts_and_all_installments()
    {
        var debts = MyDebts();
        var paid = debts.First(d => d.Status == RegulatedStatus.Paid);
        var app = Open($"/debts/view?debtId={paid.Id}");

        app.WaitForAssertion(() =>
        {
            Assert.Contains(paid.Description, app.Find(Details).TextContent);
            // With a paid debt selected, the list holds every debt, not only the open ones.
            Assert.Equal(debts.Count, RowIds(app, ".col-xl-4").Count);
        }, Wait);

        // Filtering the toolbar to open debts drops the paid ones, and the selection moves to the
        // first open debt.
        Pick(app, "#kt_app_toolbar", LocalResources.sRegulatedStatusOpen);
        app.WaitForAssertion(() => Assert.Equal(debts.Count(d => d.Status == RegulatedStatus.Open), RowIds(app, ".col-xl-4").Count), Wait);

        var open = debts.First(d => d.Status == RegulatedStatus.Open);
        app.WaitForAssertion(() => Assert.Contains(open.Description, app.Find(Details).TextContent), Wait);
        Pick(app, Details, LocalResources.sDebtInstallmentsAll);
        // Picking all installments lists every installment of the debt, compared without regard to
        // order.
        app.WaitForAssertion(() => Assert.Equal(MyInstallments().Where(i => i.DebtId == open.Id).Select(i => i.Id.ToString()).Order(), RowIds(app, Details).Order()), Wait);
    }

    [Fact]
    public void A_payment_the_user_marked_is_discarded_and_one_paid_at_the_office_or_by_EpsilonPay_is_not()
    {
        var first = MyDebts().First(d => d.Status == RegulatedStatus.Open);
        // Each First throws if the debt lacks an installment of that kind.
        var installment = MyInstallments().First(i => i.DebtId == first.Id && OpenStatuses.Contains(Shown(i)) && !i.MarkedPaidByUser);
        var office = MyInstallments().First(i => i.DebtId == first.Id && Shown(i) == DebtInstallmentStatus.Paid);
        var ePay = MyInstallments().First(i => i.DebtId == first.Id && Shown(i) == DebtInstallmentStatus.PaidByEpsilonPay);
        var alerts = Services.GetRequiredService<ISweetAlertService>().Alerts;
        var app = Open("/debts/view");
        app.WaitForAssertion(() => Assert.Contains(installment.Id.ToString(), RowIds(app, Details)), Wait);

        // Marking as paid sets the stored flag, shows a toast, and removes the row from the open
        // list.
        Action(app, installment.Id, "markAsPaid");
        app.WaitForAssertion(() =>
        {
            Assert.True(Store.Read(d => d.DebtInstallments.Single(i => i.Id == installment.Id).MarkedPaidByUser));
            Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Message == LocalResources.sObligationPaid);
            Assert.DoesNotContain(installment.Id.ToString(), RowIds(app, Details));
        }, Wait);

        Pick(app, Details, LocalResources.sDebtInstallmentsAll);
        // The row returns only once all installments are listed, labelled as paid by the user.
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPaidByUser, Row(app, installment.Id).TextContent), Wait);
        Action(app, installment.Id, "markAsUnPaid");
        app.WaitForAssertion(() =>
        {
            Assert.False(Store.Read(d => d.DebtInstallments.Single(i => i.Id == installment.Id).MarkedPaidByUser));
            Assert.DoesNotContain(LocalResources.sPaidByUser, Row(app, installment.Id).TextContent);
        }, Wait);

        Action(app, office.Id, "markAsUnPaid");
        // A payment recorded at the office cannot be discarded, and an info alert says so.
        app.WaitForAssertion(() => Assert.Single(alerts, a => a.Kind == AlertKind.Info && a.Message == LocalResources.sDiscardPaymentActionNotAllowed), Wait);

        // An installment paid through the service offers neither the mark-as-paid nor the pay
        // action.
        Assert.Empty(Row(app, ePay.Id).QuerySelectorAll("a[data-action='markAsPaid'], a[data-action='EpsilonPay']"));
        Action(app, ePay.Id, "markAsUnPaid");
        // The count of two includes the earlier refusal for the office payment.
        app.WaitForAssertion(() => Assert.Equal(2, alerts.Count(a => a.Kind == AlertKind.Info && a.Message == LocalResources.sDiscardPaymentActionNotAllowed)), Wait);
        // The refused discard leaves the installment unchanged in every property.
        Assert.Equivalent(ePay, MyInstallments().Single(i => i.Id == ePay.Id));
    }
}
