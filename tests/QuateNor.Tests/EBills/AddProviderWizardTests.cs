/*
 * Walks the e-bills add-supplier wizard: choosing a category and a company, signing in with the
 * supplier's credentials, picking the supplies found, and retrieving them. It then checks the
 * store's contracts, sync log and notifications. The other tests check that the wizard reopens at
 * step one after closing on a supplier with nothing new, and that cancelling a started wizard asks
 * first.
 */
using Bunit;
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.TaxPayer;
using QuateNor.Client;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class AddProviderWizardTests : EBillsTest
{
    /// <summary>
    /// Opens as the newcomer taxpayer from the start page and ticks Electricity, leaving step one
    /// ready for Next.
    /// </summary>
    private IRenderedComponent<App> OpenWizard()
    {
        var app = Open(Newcomer, "/ebills/start");
        Click(app, "button", LocalResources.sAddProvider);
        app.WaitForAssertion(() => app.Find("input[name=categories][value=Electricity]").Change("Electricity"), Wait);
        return app;
    }

    /// <summary>
    /// An empty text means the localized Next button; any other text picks the footer button with
    /// that label.
    /// </summary>
    private static void Next(IRenderedComponent<App> app, string text = "") =>
        Click(app, ".modal.show .modal-footer button", text.Length > 0 ? text : LocalResources.sNextButton);

    [Fact]
    public void A_supplier_is_added_with_its_new_supplies_and_their_bills_history()
    {
        var app = OpenWizard();
        // The categories are listed in exactly this order.
        Assert.Equal(["Electricity", "Telephony", "Water"], app.FindAll("input[name=categories]").Select(i => i.GetAttribute("value")));
        Next(app);

        // The category's companies; an inactive one cannot be picked.
        app.WaitForAssertion(() => Assert.Equal(["DEI", "Heron", "Protergia", "WattVolt", "Zenith"], app.FindAll("input[name=Electricity-companies]").Select(i => i.GetAttribute("value"))), Wait);
        // An inactive company's input carries the disabled attribute.
        Assert.True(app.Find("input[value=WattVolt]").HasAttribute("disabled"));
        app.Find("input[value=DEI]").Change("DEI");
        Next(app);

        // Wrong credentials are refused by the supplier.
        Type(app, "input[name=Username]", "skyriakou.dei");
        Type(app, "input[name=Password]", "wrong");
        // A wrong password brings the credentials alert; confirming it leaves the wizard on the
        // same step to try again.
        Next(app);
        See(app, LocalResources.sSthWrongAndCredentials);
        Click(app, ".swal2-confirm");
        Type(app, "input[name=Password]", "dei-pass-03");
        Next(app);

        // Both supplies are new and picked; retrieving adds them and reads their bills in an e-bills sync.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".modal-body input[type=checkbox]:not([disabled])").Count(c => c.HasAttribute("checked"))), Wait);
        See(app, "8 Kiln Lane, 84100 Syros - KYRIAKOU CERAMICS");
        Next(app, LocalResources.sRetrieveSupplierData);

        // Retrieving ends on the e-bills overview.
        app.WaitForAssertion(() => Assert.EndsWith("/ebills/overview", Navigation.Uri), Wait);
        // Sorting by supply number makes the comparison independent of store order.
        var contracts = Store.Read(d => d.SupplierContracts.Where(c => c.TaxpayerId == Newcomer).Select(c => (c.Company, c.SupplyNumber)).OrderBy(c => c.SupplyNumber).ToList());
        Assert.Equal([(SupplierCompany.DEI, "1 00000031-01"), (SupplierCompany.DEI, "1 00000032-04")], contracts);
        var sync = Store.Read(d => d.SyncLog(Newcomer, SyncType.Ebills));
        Assert.True(sync.IsCompletedSuccesfully);
        Assert.Contains(sync.ActionLogger!.Values, a => a.Message.Contains("1 00000031-01"));
        // The tenant now counts as having e-bills.
        Assert.True(TenantState.HasEbills.Result);

        // The import notifies the tenant: the bell's Activity tab shows it at its top, and the store keeps it.
        var bills = Store.Read(d => d.SupplierBills.Count(b => d.SupplierContracts.Any(c => c.TaxpayerId == Newcomer && c.SupplyId == b.SupplyId)));
        // The bill count covers every bill of the newcomer's supplies, and the notification title
        // starts with it.
        app.WaitForAssertion(() => Assert.StartsWith($"{bills} new DEI bills", app.Find("#kt_topbar_notifications_activity a").TextContent), Wait);
        Assert.Contains(Store.Read(d => d.Notifications.Where(n => n.TaxpayerId == Newcomer && n.Kind == NotificationKind.Activity).Select(n => n.Title).ToList()), t => t == $"{bills} new DEI bills");
    }

    [Fact]
    public void Closed_on_a_supplier_whose_supplies_are_all_added_it_opens_again_on_its_first_step()
    {
        // The main taxpayer's supplies from this supplier are already added, so after sign-in the
        // wizard offers only Close.
        var app = Open(Main, "/ebills/overview");
        void Add() => Click(app, "#kt_app_toolbar button", LocalResources.sAdd);
        Add();
        app.WaitForAssertion(() => app.Find("input[name=categories][value=Electricity]").Change("Electricity"), Wait);
        Next(app);
        app.WaitForAssertion(() => app.Find("input[value=DEI]").Change("DEI"), Wait);
        Next(app);
        Type(app, "input[name=Username]", "emarinou.dei");
        Type(app, "input[name=Password]", "dei-pass-01");
        Next(app);

        Next(app, LocalResources.sClose);
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show")), Wait);
        Add();
        // The stepper's current item must show the number 1.
        app.WaitForAssertion(() => Assert.Equal("1", app.Find(".modal.show .stepper-item[aria-current=step] .stepper-number").TextContent), Wait);
    }

    [Fact]
    public void Cancelling_a_started_wizard_asks_first()
    {
        var app = OpenWizard();

        // Ticking a category counts as a start, so closing asks first.
        Click(app, ".modal.show .btn-close");
        See(app, LocalResources.sSaveQuestion);
        Click(app, ".swal2-cancel");
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".swal2-container")), Wait);
        // Cancelling the question keeps the wizard open.
        Assert.NotEmpty(app.FindAll(".modal.show"));

        Click(app, ".modal.show .btn-close");
        Click(app, ".swal2-confirm");
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".modal.show")), Wait);
    }
}
