using Bunit;
using QuateNor.Client;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.EBills;

/// <summary>The e-bills pages as a signed-in taxpayer sees them, with the waits and clicks their tests share.</summary>
public abstract class EBillsTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>Eleni Marinou: eleven contracts added, four supplies found but not added.</summary>
    protected static readonly Guid Main = ActiveTaxpayer;

    /// <summary>Sofia Kyriakou: no contracts yet; DEI and Eyath hold her supplies. Her initial import is taken as done.</summary>
    protected static readonly Guid Newcomer = UninitializedTaxpayer;

    protected IRenderedComponent<App> Open(Guid taxpayer, string route)
    {
        if (taxpayer == Newcomer)
            Store.Write(d => d.Taxpayer(Newcomer).Initialized = true);
        SignIn(taxpayer);
        return Start(route);
    }

    /// <summary>Clicks the first element of the selector whose text contains the text, once it is there.</summary>
    protected static void Click(IRenderedComponent<App> app, string selector, string text = "") =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    protected static void Type(IRenderedComponent<App> app, string selector, string value) =>
        app.WaitForAssertion(() => app.Find(selector).Input(value), Wait);

    protected static void See(IRenderedComponent<App> app, string text) =>
        app.WaitForAssertion(() => Assert.Contains(text, app.Markup), Wait);
}
