/*
 * Tests the dashboard list of open obligations: which rows it shows in each mode, where a title
 * links, and how an amount opens a payment wizard prefilled from its row. The last test runs a
 * whole debt payment through the wizard. It picks an account, reads the confirmation code the
 * server put in its Outbox and types it into the code boxes. It then checks the installment's
 * status in Store and that the list and the card header reload. Rows are matched by title together
 * with the remaining amount, Left, formatted by Money, so two rows with the same title are told
 * apart.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Dashboard;

public class ExpireSoonTests : DashboardTest
{
    /// <summary>The payment wizards read the app's culture from the browser's storage.</summary>
    public ExpireSoonTests() => JSInterop.Setup<string>("applicationCulture.get").SetResult(CultureInfo.CurrentCulture.Name);

    /// <summary>This month's open obligation of that kind due first.</summary>
    private Obligation FirstOfMonth(bool isDebt) => Open.Where(o => InMonth(o.DueDate, 0) && o.IsDebt == isDebt).MinBy(o => o.DueDate)!;

    /// <summary>Clicks the amount of the row of that obligation.</summary>
    private static void ClickAmount(IRenderedComponent<App> app, Obligation row) =>
        app.WaitForAssertion(() => app.FindAll("#ListWidget6 .scroll-y > div")
            .First(d => d.QuerySelector("a.block")!.TextContent.Trim() == row.Title && d.QuerySelector("a.base")!.TextContent.Contains(Money(row.Left)))
            .QuerySelector("a.base")!.Click(), Wait);

    /// <summary>
    /// Reads the value attribute of the input in the open modal; the name goes into the selector
    /// unquoted, so it must be a plain identifier.
    /// </summary>
    private static string Input(IRenderedComponent<App> app, string name) => app.Find($".modal.show input[name={name}]").GetAttribute("value")!;

    /// <summary>
    /// Takes the last enabled button whose text contains the Next label, so a disabled button
    /// rendered while a step is busy is skipped and the click is retried until one is enabled.
    /// </summary>
    private static void Next(IRenderedComponent<App> app) =>
        app.WaitForAssertion(() => app.FindAll(".modal.show .modal-footer button").Last(b => b.TextContent.Contains(LocalResources.sNextButton) && !b.HasAttribute("disabled")).Click(), Wait);

    [Fact]
    public void The_list_shows_this_months_open_obligations_or_all_of_them_by_due_date()
    {
        var app = OpenDashboard(ListLoaded);
        // The expected rows are this month's open obligations ordered by due date and then title,
        // so the first one gives the amount of the first row.
        var current = Open.Where(o => InMonth(o.DueDate, 0)).OrderBy(o => o.DueDate).ThenBy(o => o.Title).ToList();
        app.WaitForAssertion(() => Assert.Equal(current.Count, ListTitles(app).Count), Wait);
        // The euro sign and spaces are stripped so the text compares with Money's output alone.
        Assert.Equal(Money(current[0].Left), app.Find("#ListWidget6 .scroll-y a.base").TextContent.Replace("€", "").Trim());

        PickMode(app, "#ListWidget6 .position-relative > button", "obligations-expire-soon-select-mode", "all");

        var all = Open.OrderBy(o => o.DueDate).ToList();
        app.WaitForAssertion(() => Assert.Equal(all.Count, ListTitles(app).Count), Wait);
        // The seed must hold open obligations outside this month, or switching to all would prove
        // nothing.
        Assert.True(all.Count > current.Count);
        // The overdue ones come first, on the light band with a danger subtitle.
        Assert.True(all[0].DueDate.Date < DateTime.Today);
        // Find returns the first badge in the list, which must belong to the first, overdue, row.
        Assert.Contains("danger", app.Find("#ListWidget6 .scroll-y .badge").ClassName);
    }

    [Theory]
    [InlineData(true, "debts/view?debtId={0}&status=2")]
    [InlineData(false, "ebills/providers/view?contractId={0}")]
    public void A_title_links_to_its_debt_or_supply(bool isDebt, string page)
    {
        var app = OpenDashboard(ListLoaded);
        // Picks the row the same way FirstOfMonth does: the earliest of this month's open
        // obligations of that kind.
        var row = Open.Where(o => InMonth(o.DueDate, 0) && o.IsDebt == isDebt).MinBy(o => o.DueDate)!;

        Click(app, "#ListWidget6 .scroll-y a.block", row.Title);

        // The expected path is filled in by string.Format; for a debt with Id g it is
        // debts/view?debtId=g&status=2, and for a supply the Id is the contract's.
        app.WaitForAssertion(() => Assert.Equal(string.Format(page, row.Id), Navigation.ToBaseRelativePath(Navigation.Uri)), Wait);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void An_amount_opens_its_payment_wizard_with_the_rows_values(bool isDebt)
    {
        var app = OpenDashboard(ListLoaded);
        var row = FirstOfMonth(isDebt);
        // For a debt, Id is the debt and no client name is expected; for a supply, ItemId is the
        // bill, which gives the payment code, and Id is the contract, which gives the client name.
        var (code, client) = Store.Read(d => isDebt
            ? (d.Debts.Single(x => x.Id == row.Id).PaymentCode, (string?)null)
            : (d.SupplierBills.Single(b => b.Id == row.ItemId).PaymentCode, d.SupplierContracts.Single(c => c.Id == row.Id).ClientName));

        ClickAmount(app, row);

        app.WaitForAssertion(() =>
        {
            Assert.Equal(Money(row.Left), Input(app, "Amount"));
            Assert.Equal(code, Input(app, "PaymentCode"));
            // The debt wizard is checked by its title appearing anywhere in the modal rather than
            // by a client name field.
            if (isDebt)
                Assert.Contains(row.Title, app.Find(".modal.show").TextContent);
            else
                Assert.Equal(client, Input(app, "ClientName"));
        }, Wait);
    }

    [Fact]
    public void After_a_payment_the_list_and_the_card_reload()
    {
        var app = OpenDashboard(ListLoaded, CardLoaded);
        var row = FirstOfMonth(isDebt: true);
        // The account must belong to the taxpayer and hold more than the amount plus a margin of
        // 100; First throws if the seed has none.
        var iban = Store.Read(d => d.BankAccounts.First(a => a.TaxpayerId == ActiveTaxpayer && a.AvailableBalance > row.Left + 100).Iban);
        // Row count before paying, so the reload can be shown to drop exactly one row.
        var rows = ListTitles(app).Count;
        // The Outbox is taken from the server's services because the confirmation code is read
        // from its messages.
        var outbox = Server.Services.GetRequiredService<Outbox>();

        ClickAmount(app, row);
        app.WaitForAssertion(() =>
        {
            // The box stays disabled while the wizard loads the accounts.
            var box = app.Find(".modal.show .select2-selection");
            // Requiring aria-disabled to be false makes the retry wait out the account loading;
            // the box is clicked open only when not already expanded, so a retry does not close it
            // again.
            Assert.Equal("false", box.GetAttribute("aria-disabled"));
            if (box.GetAttribute("aria-expanded") != "true")
                box.Click();
            app.Find($".modal.show li.select2-results__option[data-value='{iban}']").Click();
        }, Wait);
        // Two Next steps lead from the account choice to the code entry.
        Next(app);
        Next(app);
        // Waits until some message carries a code; the last one is used in case earlier messages
        // also carry codes.
        app.WaitForAssertion(() => Assert.Contains(outbox.Messages, m => m.Code is not null), Wait);
        var code = outbox.Messages.Last(m => m.Code is not null).Code!;
        // Boxes code_1 to code_6 each get one character, so n = 1 takes code[0]; each box gets an
        // input event and then a key-up, each retried on its own.
        for (var n = 1; n <= 6; n++)
        {
            var (name, digit) = ($"code_{n}", code[n - 1].ToString());
            app.WaitForAssertion(() => app.Find($".modal.show input[name='{name}']").Input(digit), Wait);
            app.WaitForAssertion(() => app.Find($".modal.show input[name='{name}']").KeyUp(new KeyboardEventArgs { Key = digit }), Wait);
        }
        Next(app);
        // The payment counts as done once the installment, the row's ItemId, reaches this status
        // in Store.
        app.WaitForAssertion(() => Assert.Equal(DebtInstallmentStatus.PaidByEpsilonPay, Store.Read(d => d.DebtInstallments.Single(i => i.Id == row.ItemId).Status)), Wait);

        // The wizard is closed through its enabled Close button before the widgets are checked.
        app.WaitForAssertion(() => app.FindAll(".modal.show .modal-footer button").Last(b => b.TextContent.Contains(LocalResources.sClose) && !b.HasAttribute("disabled")).Click(), Wait);

        // Open is evaluated after the payment, so the expected header total already leaves out the
        // paid row.
        var total = Money(Open.Where(o => InMonth(o.DueDate, 0)).Sum(o => o.Left));
        app.WaitForAssertion(() =>
        {
            Assert.Equal(rows - 1, ListTitles(app).Count);
            Assert.Contains(total, Header(app).TextContent);
        }, Wait);
    }
}
