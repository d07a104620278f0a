/*
 * Tests the account page through routes that name a tab in their fragment or carry a taxpayer id.
 * Each test seeds or changes the store first, then opens the route through Open, which signs the
 * main user in and waits for the tab's component. Every check sits in WaitForAssertion, so it is
 * checked again after each render for up to Wait. Expected values come from the store where it
 * holds them, so the assertions follow the seeded quota.
 */
using System.Reflection;
using Bunit;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Taxpayer;
using Metronic.Components.Containers.Tabs;
using Metronic.Services;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client.Pages.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Account;

public class AccountPageTests : AccountTest
{
    [Theory]
    [InlineData("/account/overview_1#user", "user")]
    [InlineData("/account/overview_2#credentials", "credentials")]
    [InlineData("/account/overview_4#alerts", "alerts")]
    public void The_page_shows_the_sidebar_and_the_tab_its_link_names_and_a_click_shows_another(string route, string pane)
    {
        var sidebar = Open<UserSidebar>(route);
        var tabs = App.FindComponent<TabList>();

        // Assert.Single fails unless exactly one link is selected. Its href without the leading
        // '#' must equal the pane, for example "#alerts" gives "alerts".
        tabs.WaitForAssertion(() => Assert.Equal(pane, Assert.Single(tabs.FindAll(".nav-link[aria-selected=true]")).GetAttribute("href")!.TrimStart('#')), Wait);
        // Compares the whole sequence of shown panes, so a second visible pane fails the test as
        // well.
        App.WaitForAssertion(() => Assert.Equal([pane], App.FindComponents<TabPane>().Where(p => p.Instance.IsShown).Select(p => p.Instance.Id)), Wait);
        sidebar.WaitForAssertion(() => Assert.Contains("Eleni Marinou", sidebar.Markup), Wait);
        // The breadcrumb links the last sync of the user data to the sync tab.
        Assert.Contains("href=\"/account/overview_5#sync\"", App.FindComponent<Metronic.Layout.Content.ContentToolbar>().Markup);

        // Clicking the link must hide the pane from the route and show only the sync pane.
        tabs.Find(".nav-link[href='#sync']").Click();

        App.WaitForAssertion(() => Assert.Equal(["sync"], App.FindComponents<TabPane>().Where(p => p.Instance.IsShown).Select(p => p.Instance.Id)), Wait);
        Assert.Contains("SonicLedgers", App.FindComponent<UserSync>().Markup);
    }

    [Fact]
    public void The_link_with_the_taxpayers_id_opens_the_epsilonpay_tab_and_its_credentials_dialog()
    {
        // The route carries the taxpayer's id instead of a fragment, yet the epsilonPay pane opens
        // with its dialog already filled in.
        var card = Open<EpsilonPayCredentials>($"/account/overview/{ActiveTaxpayer}");

        App.WaitForAssertion(() => Assert.Equal(["epsilonPay"], App.FindComponents<TabPane>().Where(p => p.Instance.IsShown).Select(p => p.Instance.Id)), Wait);
        card.WaitForAssertion(() =>
        {
            Assert.Contains(LocalResources.sEditCredentials, Dialog(card).TextContent);
            Assert.Equal("marinou.pay", Dialog(card).QuerySelector("input[name=Username]")!.GetAttribute("value"));
        }, Wait);
        // The test expects the address to end as the tab route with its fragment, no longer the
        // one with the id.
        Assert.EndsWith("/account/overview_3#epsilonPay", Navigation.Uri);
    }

    [Fact]
    public void The_sidebar_card_shows_the_user_the_subscription_end_and_the_storage_used()
    {
        // Reads the quota before opening the page, so the expected used, total and expiry strings
        // come from the seeded data.
        var quota = Store.Read(d => d.StorageQuotas.Single(q => q.TaxpayerId == ActiveTaxpayer));
        var sidebar = Open<UserSidebar>("/account/overview_1#user");

        sidebar.WaitForAssertion(() =>
        {
            Assert.Contains("eleni.marinou@example.com", sidebar.Markup);
            Assert.Contains("Owner", sidebar.Markup);
            Assert.Contains("30/06/2027", sidebar.Find(".card").TextContent);
            Assert.Contains($"{quota.Used.ToStorageString()} {LocalResources.sFrom} {quota.Total.ToStorageString()}", sidebar.Markup);
            Assert.Contains($"{LocalResources.sExpiry}: {quota.EndDate:dd/MM/yyyy}", sidebar.Find(".card").TextContent);
            // 1.8 GB of 5 GB is 35.99%: the bar shows the whole percent, cut.
            Assert.Equal("width:35%", sidebar.Find(".progress-bar").GetAttribute("style"));
        }, Wait);
        // With an end date set, the card links to the profile but offers no storage purchase,
        // unlike the case where the end date is cleared.
        var links = sidebar.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("/redirect/ToCronusProfile", links);
        Assert.DoesNotContain("./redirect/ToCronusStorage", links);
    }

    [Fact]
    public async Task Storage_without_an_end_date_offers_to_buy_storage_and_the_portal_page_shows_the_quota()
    {
        // Clears the end date before the page opens, so the first render already takes the branch
        // without an end date.
        Store.Write(d => d.StorageQuotas.Single(q => q.TaxpayerId == ActiveTaxpayer).EndDate = null);
        var sidebar = Open<UserSidebar>("/account/overview_1#user");

        sidebar.WaitForAssertion(() => Assert.Contains(sidebar.FindAll("a"), a => a.GetAttribute("href") == "./redirect/ToCronusStorage"
            && a.TextContent == LocalResources.sBuyStorage && a.GetAttribute("target") == "_blank"), Wait);
        var quota = Store.Read(d => d.StorageQuotas.Single(q => q.TaxpayerId == ActiveTaxpayer));
        // Fetches the page the purchase link points to and expects the seeded quota there,
        // formatted as in the sidebar.
        var page = await Services.GetRequiredService<HttpClient>().GetStringAsync("redirect/ToCronusStorage");
        Assert.Contains($"eleni.marinou@example.com: {quota.Used.ToStorageString()} used of {quota.Total.ToStorageString()}", page);
    }

    [Fact]
    public async Task The_taxpayer_tab_shows_the_basic_the_natural_person_and_the_business_details_and_the_activities()
    {
        var info = Open<UserInfo>("/account/overview_1#user");

        info.WaitForAssertion(() =>
        {
            var text = info.Markup;
            Assert.Contains("MARINOU ELENI", text);
            Assert.Contains("800000017", text);
            Assert.Contains("6900000001, 2100000001", text);
            Assert.Contains("AX000001", text);
            Assert.Contains("Married", text);
            Assert.Contains("3 Harbour Road, 24100 Kalamata", text);
            Assert.Contains("Simplified books", text);
        }, Wait);
        // The activities: the main one first, then by start; an ended one shows its end.
        info.WaitForAssertion(() =>
        {
            // Collects each row's cell texts. Column 1 holds the activity code.
            var rows = info.FindAll("table.dataTable tbody tr").Select(r => r.QuerySelectorAll("td").Select(td => td.TextContent).ToArray()).ToList();
            // The main activity comes first and the rest follow by start date.
            Assert.Equal(["10411000", "01261000", "47299000", "46331200"], rows.Select(r => r[1]));
            // Row 1 is the ended secondary activity, so its last cell shows its end date.
            Assert.Equal(["Growing of olives for oil", "01261000", "Secondary", "01/03/2015", "31/12/2020"], rows[1]);
        }, Wait);

        // Left and opened again, the tab listens for user info updates once, not once for each visit.
        int Listeners() => ((Delegate)typeof(BaseStateService).GetField(nameof(BaseStateService.HasChanged), BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(TenantState)!).GetInvocationList().Length;
        // Listeners reads the private HasChanged delegate of TenantState by reflection and counts
        // its invocation list. This count is the baseline.
        var listeners = Listeners();
        // Each round trip waits for UserInfo to leave the render tree and come back, so the tab is
        // removed and set up twice.
        for (var visit = 0; visit < 2; visit++)
        {
            await App.InvokeAsync(() => Navigation.NavigateTo("/"));
            App.WaitForAssertion(() => Assert.Empty(App.FindComponents<UserInfo>()), Wait);
            await App.InvokeAsync(() => Navigation.NavigateTo("/account/overview_1#user"));
            App.WaitForAssertion(() => App.FindComponent<UserInfo>(), Wait);
        }
        // An equal count means each removal drops the handler that the matching setup added.
        Assert.Equal(listeners, Listeners());
    }

    [Fact]
    public void A_legal_entity_gets_no_natural_person_card_and_a_business_without_a_start_no_business_cards()
    {
        // The change is written before Open, so the very first render sees a legal entity with no
        // business start date.
        Store.Write(d =>
        {
            var info = d.Taxpayer(ActiveTaxpayer).UserInfo;
            info.GeneralDetails.Type = TaxpayerType.LegalEntity;
            info.CompanyDetails.StartDate = null;
        });
        var info = Open<UserInfo>("/account/overview_1#user");

        info.WaitForAssertion(() => Assert.Contains("MARINOU ELENI", info.Markup), Wait);
        // The natural person card is missing because of the type. The business card and the
        // activities table are missing because the start date is null.
        Assert.DoesNotContain(LocalResources.sNaturalPersonInfo, info.Markup);
        Assert.DoesNotContain(LocalResources.sBusinessInfo, info.Markup);
        Assert.Empty(info.FindAll("table.dataTable"));
    }
}
