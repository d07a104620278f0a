/*
 * Checks where the e-bills start route leads. A taxpayer without contracts stays on the start page
 * with its add-provider button. One with contracts is sent on to the overview.
 */
using Bunit;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class StartTests : EBillsTest
{
    [Fact]
    public void A_taxpayer_without_contracts_gets_the_start_page()
    {
        var app = Open(Newcomer, "/ebills/start");

        See(app, LocalResources.sStartPageMessage);
        Assert.EndsWith("/ebills/start", Navigation.Uri);
        Assert.Contains(app.FindAll("button"), b => b.TextContent.Contains(LocalResources.sAddProvider));
    }

    [Fact]
    public void A_taxpayer_with_contracts_moves_on_to_the_overview()
    {
        var app = Open(Main, "/ebills/start");

        app.WaitForAssertion(() => Assert.EndsWith("/ebills/overview", Navigation.Uri), Wait);
    }
}
