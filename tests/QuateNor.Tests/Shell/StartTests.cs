/*
 * Checks the simplest path: a signed-in active taxpayer starting at the root gets the app frame
 * with its sidebar.
 */
using Bunit;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Shell;

public class StartTests : AppTest
{
    [Fact]
    public void A_signed_in_taxpayer_gets_the_app_frame()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/");
        app.WaitForAssertion(() => Assert.Contains("app-sidebar", app.Markup), TimeSpan.FromSeconds(10));
    }
}
