/*
 * Exercises the e-bills overview page for the main taxpayer: the toolbar, the unpaid-bills card,
 * the contracts grid with its row actions, the two charts, and a live reload after a sync. Each
 * test renders the app at the overview and waits for the shop contract's row. It then checks the
 * markup, JS interop calls, navigation or the server's outbox against figures read from the same
 * store. Tests that depend on hub pushes first wait for a recent completed sync log, because
 * events sent before the app joins its tenant's group never reach it. Two tests change server
 * state (the document delay, a new bill) before acting.
 */
using Bunit;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class OverviewTests : EBillsTest
{
    /// <summary>
    /// Contract ids as they appear in the grid rows' data-id attributes.
    /// </summary>
    private const string Shop = "60000000-0000-0000-0000-000000000001";
    private const string EleniMobile = "60000000-0001-0000-0000-000000000009";

    private IRenderedComponent<App> OpenOverview()
    {
        var app = Open(Main, "/ebills/overview");
        // Find throws until the row exists, so this waits for the grid's data to arrive.
        app.WaitForAssertion(() => app.Find($"tr[data-id='{Shop}']"), Wait);
        return app;
    }

    /// <summary>The session's auto sync reports over the hub only after the app has joined its tenant's group.</summary>
    private void WaitForTheHub(IRenderedComponent<App> app) =>
        app.WaitForAssertion(() => Assert.Contains(SyncLogs, l => l.IsCompleted && l.EndDate > DateTimeOffset.Now.AddMinutes(-1)), Wait);

    /// <summary>
    /// Clicks the link whose data-action names the action inside that contract's row; the click
    /// fails if the row has no such link.
    /// </summary>
    private static void Action(IRenderedComponent<App> app, string contractId, string action) =>
        Click(app, $"tr[data-id='{contractId}'] a[data-action={action}]");

    /// <summary>The taxpayer's bills still to pay, as the store holds them.</summary>
    private int UnpaidBills() => Store.Read(d => d.SupplierBills.Count(b => d.SupplierContracts.Any(c => c.TaxpayerId == Main && c.SupplyId == b.SupplyId)
        && b.Status is not (BillStatus.Paid or BillStatus.Archive) && b.Amount > b.PaidAmount));

    [Fact]
    public void The_toolbar_shows_the_title_and_the_last_ebills_sync()
    {
        var app = OpenOverview();
        // The expected text is the end date of the taxpayer's e-bills sync log in local time,
        // humanized the way the toolbar shows it.
        var synced = Store.Read(d => d.SyncLog(Main, SyncType.Ebills).EndDate!.Value.LocalDateTime.HumanizeDateTime());

        Assert.Equal(LocalResources.sEBills, app.Find("#kt_app_toolbar h1").TextContent);
        // The breadcrumb must hold exactly these two items in this order; the check waits because
        // the sync date arrives after the first render.
        app.WaitForAssertion(() => Assert.Equal([LocalResources.sLastSyncDate, synced], app.FindAll("#kt_app_toolbar .breadcrumb-item").Select(i => i.TextContent.Trim())), Wait);
    }

    [Fact]
    public void The_card_lists_the_unpaid_bills_and_leads_to_the_supplier()
    {
        var app = OpenOverview();

        // The card leaves out paid and archived bills but counts pending ones, unlike the payment
        // rule on the bills list.
        See(app, string.Format(LocalResources.sYouHaveUnpaidBills, UnpaidBills()));
        // Links that carry a title attribute are skipped, leaving one title link per unpaid bill.
        var titles = app.FindAll("#card-widget-2 a.fs-5:not([title])").Select(a => a.TextContent).ToList();
        Assert.Equal(UnpaidBills(), titles.Count);
        Assert.Equal("Heron - Electricity", titles[0]); // the overdue one first

        // The card's shop link leads to the supplier view with that contract named in the query.
        Click(app, "#card-widget-2 a", "Shop");
        app.WaitForAssertion(() => Assert.EndsWith($"/ebills/providers/view?contractId={Shop}", Navigation.Uri), Wait);
    }

    [Fact]
    public void The_contracts_grid_shows_each_contract_with_its_latest_bill()
    {
        var app = OpenOverview();

        var shop = app.Find($"tr[data-id='{Shop}']").TextContent;
        Assert.Contains("Shop", shop);
        // The amount, due date and status come from the shop contract's latest bill in the seeded
        // data.
        Assert.Contains("84.20 €", shop);
        Assert.Contains("20/12/2026", shop);
        Assert.Contains(LocalResources.sPendingPayment, shop);
        var contracts = Store.Read(d => d.SupplierContracts.Count(c => c.TaxpayerId == Main));
        // The grid pages by ten, so the info line compares the first page against the taxpayer's
        // full contract count.
        See(app, $"Showing 1 to 10 of {contracts} entries");

        // A contract whose latest bill is paid offers no payment.
        Assert.Empty(app.FindAll("tr[data-id='60000000-0001-0000-0000-000000000011'] a[data-action=EpsilonPay]"));
        // The shop's latest bill is pending payment, so its row does offer the payment link.
        Assert.NotEmpty(app.FindAll($"tr[data-id='{Shop}'] a[data-action=EpsilonPay]"));
    }

    [Fact]
    public void A_row_copies_its_rf_code_and_leads_to_its_supplier()
    {
        var app = OpenOverview();

        Action(app, Shop, "copyRFCode");
        // VerifyInvoke fails until the clipboard write is recorded, so the assertion waits for it;
        // the text written is the row's RF code.
        app.WaitForAssertion(() => Assert.Equal("RF7831018000000170000015", JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]), Wait);
        // The copy also raises a toast carrying the copied message.
        Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Message == LocalResources.sCopied);

        Action(app, Shop, "showSupplier");
        app.WaitForAssertion(() => Assert.EndsWith($"/ebills/providers/view?contractId={Shop}", Navigation.Uri), Wait);
    }

    [Fact]
    public void A_bill_with_a_file_opens_at_once()
    {
        var app = OpenOverview();

        Action(app, Shop, "showPdf");

        // A bill whose file is already stored opens through window.open on a /files/ path, with no
        // dialog in between.
        app.WaitForAssertion(() => Assert.StartsWith("/files/", (string)JSInterop.VerifyInvoke("window.open").Arguments[0]!), Wait);
    }

    [Fact]
    public void A_bill_of_the_supplier_with_an_otp_opens_after_the_code_sent_by_sms()
    {
        var app = OpenOverview();
        // The server outbox records the SMS messages sent during the test, codes included.
        var outbox = Server.Services.GetRequiredService<Outbox>();
        // A supplier takes its time to hand the file over; the upload event follows the ticket only after the client waits for it.
        Server.Services.GetRequiredService<IOptions<DocumentOptions>>().Value.DelayMs = 500;
        // The delay only matters if the app already listens on the hub, so the test waits for that
        // before asking for the file.
        WaitForTheHub(app);

        Action(app, EleniMobile, "showPdf");
        // Asking for this contract's file first makes the supplier send a code by SMS to the phone
        // on its credentials.
        app.WaitForAssertion(() => Assert.Contains(outbox.Messages, m => m.To == "6940000011" && m.Code is not null), Wait);
        See(app, LocalResources.sOtpDialogLabel);

        // Types whichever of two codes differs from the one sent, so this attempt is always wrong.
        Type(app, ".modal.show input[name=Code]", "000000" == outbox.Messages.Last().Code ? "111111" : "000000");
        Click(app, ".modal.show .modal-footer button", "Save");
        See(app, LocalResources.sWrongOTP);
        // Dismisses the wrong-code alert; the code dialog stays open for a second try.
        Click(app, ".swal2-confirm");

        // Takes the latest code sent to that phone, the one the dialog is waiting for.
        Type(app, ".modal.show input[name=Code]", outbox.Messages.Last(m => m.To == "6940000011").Code!);
        Click(app, ".modal.show .modal-footer button", "Save");

        // The bill is fetched from the supplier: a ticket the hub's upload event completes.
        app.WaitForAssertion(() => Assert.StartsWith("/files/", (string)JSInterop.VerifyInvoke("window.open").Arguments[0]!), Wait);
        // A correct code also stamps the verification time on the taxpayer's supplier credentials.
        Assert.True(Store.Read(d => d.SupplierCredentials.Single(c => c.TaxpayerId == Main && c.Company == Common.Shared.AccServices.Enums.Supplier.SupplierCompany.Vodafone).OtpVerifiedAt) is not null);
    }

    [Fact]
    public void The_pie_sums_this_years_bills_by_category_and_its_filter_takes_all()
    {
        var app = OpenOverview();
        // The local function re-reads the store each time it is called and sums the water-contract
        // bills, either for this year's issue dates or for all of them.
        decimal Sum(bool thisYear) => Store.Read(d => d.SupplierBills.Where(b => d.SupplierContracts.Any(c => c.TaxpayerId == Main && c.SupplyId == b.SupplyId && c.Category == Common.Shared.Scrapers.Enums.ContractType.Water)
            && (!thisYear || b.IssueDate.Year == DateTimeOffset.Now.Year)).Sum(b => b.Amount));

        // The chart text carries the N2-formatted sum, so 1234.5 reads "1,234.50" in an English
        // culture.
        app.WaitForAssertion(() => Assert.Contains($"Water: {Sum(true):N2}", app.Find("#e-bills-pieChart").TextContent), Wait);

        Click(app, "#e-bills-pieChart .select2-selection");
        // Choosing All drops the year limit, so the expected sum covers every issue date.
        Click(app, "#e-bills-pieChart .select2-results__option", LocalResources.sAll);
        app.WaitForAssertion(() => Assert.Contains($"Water: {Sum(false):N2}", app.Find("#e-bills-pieChart").TextContent), Wait);
    }

    [Fact]
    public void The_monthly_chart_shows_one_category_when_filtered()
    {
        var app = OpenOverview();
        // A null category sums every category; the month is matched on issue date within the
        // current year.
        decimal Month(int month, Common.Shared.Scrapers.Enums.ContractType? category) => Store.Read(d => d.SupplierBills.Where(b => d.SupplierContracts.Any(c => c.TaxpayerId == Main && c.SupplyId == b.SupplyId && (category == null || c.Category == category))
            && b.IssueDate.Year == DateTimeOffset.Now.Year && b.IssueDate.Month == month).Sum(b => b.Amount));
        var year = DateTimeOffset.Now.Year;

        // The "#,0.##" format drops trailing zeros, so 84.20 appears as 84.2.
        app.WaitForAssertion(() => Assert.Contains($"{year}, Nov: {Month(11, null):#,0.##}", app.Find("#Ebills-ChartWidget20").TextContent), Wait);

        Click(app, "#Ebills-ChartWidget20 .select2-selection");
        Click(app, "#Ebills-ChartWidget20 .select2-results__option", "Water");
        app.WaitForAssertion(() => Assert.Contains($"{year}, Nov: {Month(11, Common.Shared.Scrapers.Enums.ContractType.Water):#,0.##}", app.Find("#Ebills-ChartWidget20").TextContent), Wait);
    }

    [Fact]
    public async Task An_e_bills_sync_reloads_the_grid_and_the_card()
    {
        var app = OpenOverview();
        // Counted before the sync so the card's new text can be compared with before + 1.
        var before = UnpaidBills();
        WaitForTheHub(app);
        See(app, string.Format(LocalResources.sYouHaveUnpaidBills, before));

        // The supplier issues a new bill for the shop, which the next e-bills sync brings.
        Store.Write(d => d.SupplierBills.Add(new SupplierBill
        {
            Id = Guid.NewGuid(), TaxpayerId = Main, SupplyId = Guid.Parse("61000000-0001-0000-0000-000000000001"), BillType = "Regular",
            IssueDate = DateTimeOffset.Now, DueDate = DateTimeOffset.Now.AddDays(20), Amount = 91.35m, Status = BillStatus.Pending, PaymentCode = "RF1131018000000170000999",
        }));
        // Runs the e-bills sync step directly on the server; its completion reaches the page over
        // the hub, which reloads the grid and the card.
        await Server.Services.GetRequiredService<SyncRunner>().Start(Main, new SyncStep(SyncType.Ebills));

        app.WaitForAssertion(() =>
        {
            // The new bill is issued now, so it becomes the shop's latest bill and its amount
            // replaces the old one in the row.
            Assert.Contains("91.35 €", app.Find($"tr[data-id='{Shop}']").TextContent);
            Assert.Contains(string.Format(LocalResources.sYouHaveUnpaidBills, before + 1), app.Markup);
        }, Wait);
    }
}
