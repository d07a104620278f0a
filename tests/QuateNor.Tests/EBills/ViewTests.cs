/*
 * Tests the supplier view page, which lists the taxpayer's contracts with one selected and shows
 * that contract's details and bill grid. The expected bill counts are read from the store through
 * the contract's supply.
 */
using Bunit;
using QuateNor.Client;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class ViewTests : EBillsTest
{
    private const string Shop = "60000000-0000-0000-0000-000000000001";
    private const string ShopHeating = "60000000-0001-0000-0000-000000000006";

    /// <summary>
    /// The selected contract is the row carrying the selected class, and its data-id must match.
    /// </summary>
    private static void Selected(IRenderedComponent<App> app, string contractId) =>
        app.WaitForAssertion(() => Assert.Equal(contractId, app.Find("tr.selected").GetAttribute("data-id")), Wait);

    private int BillsOf(string contractId) => Store.Read(d =>
    {
        // Single throws on an unknown id; bills are linked to a contract through its supply id,
        // not its contract id.
        var supply = d.SupplierContracts.Single(c => c.Id == Guid.Parse(contractId)).SupplyId;
        return d.SupplierBills.Count(b => b.SupplyId == supply);
    });

    [Fact]
    public void The_first_contract_is_selected_with_its_details_and_bills()
    {
        // With no contractId in the query, the first contract in the list is selected.
        var app = Open(Main, "/ebills/providers/view");

        Selected(app, Shop);
        See(app, "1 00000001-01");
        See(app, "DEI-0010245");
        See(app, $"of {BillsOf(Shop)} entries");
        See(app, "84.20");
    }

    [Fact]
    public void The_contract_named_in_the_link_is_selected()
    {
        var app = Open(Main, $"/ebills/providers/view?contractId={ShopHeating}");

        Selected(app, ShopHeating);
        See(app, "ZN-2210458");
        See(app, $"of {BillsOf(ShopHeating)} entries");
    }

    [Fact]
    public void A_contract_is_renamed()
    {
        var app = Open(Main, "/ebills/providers/view");
        Selected(app, Shop);

        Click(app, $"button[title='{LocalResources.sClickToEditFriendlyName}']");
        Type(app, ".modal.show input[name=FriendlyName]", "Harbour shop");
        Click(app, ".modal.show .modal-footer button", "Save");

        app.WaitForAssertion(() => Assert.Contains("Harbour shop", app.Find($"tr[data-id='{Shop}']").TextContent), Wait);
        // The new name is saved in the store, not only shown in the row.
        Assert.Equal("Harbour shop", Store.Read(d => d.SupplierContracts.Single(c => c.Id == Guid.Parse(Shop)).FriendlyName));
    }
}
