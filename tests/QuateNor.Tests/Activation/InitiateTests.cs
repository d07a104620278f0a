/*
 * Tests the /initiate page that follows activation for UninitializedTaxpayer. The page asks for
 * EFKA credentials unless saved ones are accepted, saves new ones or lets the user skip, and then
 * starts the import and shows its progress. The helpers read Store for that taxpayer's EFKA
 * credentials, the start date of its ActivationData log and its Initialized flag. Comparing the
 * start date before and after an action is how each test tells whether the import began.
 * StartOnForm also waits for the tenant group join, so no event sent by the import is missed.
 */
using Bunit;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Client;
using QuateNor.Shared.Enums;
using QuateNor.Server.Store;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Activation;

public class InitiateTests : ActivationTest
{
    /// <summary>
    /// Seeds an EFKA credential row in Store for the taxpayer before the page loads.
    /// </summary>
    private void SaveEfka(string username, string password) => Store.Write(d => d.Credentials.Add(new ServiceCredential
    {
        Id = Guid.NewGuid(), TaxpayerId = UninitializedTaxpayer, Source = EServiceType.EFKA, Username = username, Password = password,
    }));

    private List<ServiceCredential> EfkaCredentials() =>
        Store.Read(d => d.Credentials.Where(c => c.TaxpayerId == UninitializedTaxpayer && c.Source == EServiceType.EFKA).Select(DataStore.Copy).ToList());

    /// <summary>
    /// A change from the value read before a test is the tests' evidence that the import started.
    /// </summary>
    private DateTimeOffset? ImportStarted() => Store.Read(d => d.SyncLog(UninitializedTaxpayer, SyncType.ActivationData).StartDate);

    private bool Initialized() => Store.Read(d => d.Taxpayer(UninitializedTaxpayer).Initialized);

    /// <summary>The EFKA form, once the client is in the tenant's hub group, so the test sees all the import's events.</summary>
    private IRenderedComponent<App> StartOnForm()
    {
        SignIn(UninitializedTaxpayer);
        var app = Start("/initiate");
        // Waiting for the password field confirms that the form, not the wait message, is shown.
        app.WaitForAssertion(() => app.Find("input[name=password]"), Wait);
        UntilTenantGroupJoined();
        return app;
    }

    private static void TypeLogin(IRenderedComponent<App> app, string username, string password)
    {
        app.Find("input[name=email]").Input(username);
        app.Find("input[name=password]").Input(password);
    }

    /// <summary>
    /// Last inner span of the label's span, where the page writes the import's current message.
    /// </summary>
    private static string Progress(IRenderedComponent<App> app) => app.Find("label > span > span:last-child").TextContent;

    /// <summary>
    /// No saved credential and a saved one with the efka-pass-00 password both show the form;
    /// efka-pass-03 goes straight to the wait message.
    /// </summary>
    [Theory]
    [InlineData(null, true)]
    [InlineData("efka-pass-00", true)]
    [InlineData("efka-pass-03", false)]
    public void The_page_asks_for_EFKA_credentials_unless_EFKA_accepts_the_saved_ones(string? savedPassword, bool asks)
    {
        if (savedPassword is not null)
            SaveEfka("skyriakou.efka", savedPassword);
        var before = ImportStarted();
        SignIn(UninitializedTaxpayer);
        var app = Start("/initiate");

        if (asks)
        {
            app.WaitForAssertion(() => app.Find("input[name=password]"), Wait);
            Assert.Equal(LocalResources.sInitiateEfkaCredentialsTitle, app.Find("h1").TextContent);
            Assert.Contains("800000033", app.Find("form").TextContent);
            // The import does not start while the form is waiting.
            Assert.Equal(before, ImportStarted());
        }
        else
        {
            app.WaitForAssertion(() => Assert.Contains(LocalResources.sInitiateWaitMessage, app.Find("label").TextContent), Wait);
            Assert.Empty(app.FindAll("form"));
            // Until waits for the ActivationData start date to move.
            Until(() => ImportStarted() != before);
        }
    }

    [Theory]
    [InlineData(null)]
    [InlineData("efka-pass-00")]
    public void Saving_EFKA_credentials_keeps_them_for_the_taxpayer_then_starts_the_import(string? savedPassword)
    {
        if (savedPassword is not null)
            SaveEfka("skyriakou.efka", savedPassword);
        var before = ImportStarted();
        var app = StartOnForm();

        TypeLogin(app, "skyriakou.efka", "efka-pass-03");
        app.Find("form").Submit();

        app.WaitForAssertion(() => Assert.Contains(LocalResources.sInitiateWaitMessage, app.Find("label").TextContent), Wait);
        // Either way only one EFKA row remains, holding the values just typed, so an earlier row
        // is replaced rather than kept beside them.
        var saved = Assert.Single(EfkaCredentials());
        Assert.Equal(("skyriakou.efka", "efka-pass-03"), (saved.Username, saved.Password));
        Until(() => ImportStarted() != before);
    }

    [Fact]
    public void EFKA_credentials_are_required_and_must_be_the_ones_EFKA_accepts()
    {
        var before = ImportStarted();
        var app = StartOnForm();

        app.Find("input[name=email]").Input("skyriakou.efka");
        app.Find("form").Submit();
        // With the password left empty the required-field message comes back.
        Assert.Contains(LocalResources.sFieldIsRequired, Answer(app));

        TypeLogin(app, "skyriakou.efka", "efka-pass-01");
        app.Find("form").Submit();
        // EFKA refuses this password with the wrong-credentials message.
        Assert.Contains(LocalResources.sWrongCredentials, Answer(app));

        // All buttons re-enable after the refusals, so the form can be retried; nothing is saved
        // and the import has not started.
        app.WaitForAssertion(() => Assert.All(app.FindAll("button"), b => Assert.False(b.HasAttribute("disabled"))), Wait);
        Assert.NotNull(app.Find("input[name=password]"));
        Assert.Empty(EfkaCredentials());
        Assert.Equal(before, ImportStarted());
    }

    [Fact]
    public void Skipping_EFKA_asks_first_and_then_imports_without_it()
    {
        var before = ImportStarted();
        var app = StartOnForm();

        Click(app, "button", LocalResources.sInitiateEfkaSkip);
        // Declining the confirmation closes the popup, keeps the form and starts nothing.
        Assert.Contains(LocalResources.sInitiateEfkaSkipMessage, Answer(app, confirm: false));
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".swal2-popup")), Wait);
        Assert.NotNull(app.Find("input[name=password]"));
        Assert.Equal(before, ImportStarted());

        Click(app, "button", LocalResources.sInitiateEfkaSkip);
        // Confirming the same question skips EFKA and starts the import with no EFKA row saved.
        Answer(app);

        app.WaitForAssertion(() => Assert.Contains(LocalResources.sInitiateWaitMessage, app.Find("label").TextContent), Wait);
        Until(() => ImportStarted() != before);
        Assert.Empty(EfkaCredentials());
    }

    [Fact]
    public void The_import_shows_the_newest_message_of_its_activation_data_read()
    {
        var app = StartOnForm();
        var shown = new List<string>();
        // Records each distinct text the progress span takes across renders, skipping repeats of
        // the previous one, so the sequence can later be compared with the log.
        app.OnMarkupUpdated += (_, _) =>
        {
            if (app.FindAll("label > span > span:last-child").FirstOrDefault()?.TextContent is { Length: > 0 } text && shown.LastOrDefault() != text)
                shown.Add(text);
        };
        TypeLogin(app, "skyriakou.efka", "efka-pass-03");
        app.Find("form").Submit();

        // The read ends with the EFKA debts, read with the credentials just saved.
        var efkaDebts = Store.Read(d => d.Debts.Count(x => x.TaxpayerId == UninitializedTaxpayer && x.Office == DebtMainCategory.EFKA));
        // For example, with 3 EFKA debts in Store the final text is the completed message followed
        // by " (3)".
        var last = $"{LocalResources.sSyncEfkaDebtsCompleted} ({efkaDebts})";
        app.WaitForAssertion(() => Assert.Equal(last, Progress(app)), Wait);
        // After the last message the app leaves for the dashboard.
        app.WaitForAssertion(() => Assert.True(LeftFor("/")), Wait);

        // The text followed the ActivationData log as it grew, entry by entry; the Initial sync's entries never showed.
        var logged = Store.Read(d => d.SyncLog(UninitializedTaxpayer, SyncType.ActivationData).ActionLogger!.Values.Select(m => m.Message!).ToList());
        Assert.Equal(last, logged.Last());
        Assert.Equal(last, shown.Last());
        // More than one text shows the page followed the import as it ran, not only its end.
        Assert.True(shown.Count > 1, $"Only shown: {string.Join(" | ", shown)}");
        Assert.All(shown, text => Assert.Contains(text, logged));
        // Sorting by position in the log leaves the list unchanged, so texts appeared in log
        // order.
        Assert.Equal(shown.OrderBy(logged.IndexOf), shown);
    }

    [Fact]
    public void When_the_initial_sync_completes_the_session_is_initialized_and_the_app_reloads_on_the_dashboard()
    {
        var app = StartOnForm();
        // Skipping EFKA is the shortest way to start the import.
        Click(app, "button", LocalResources.sInitiateEfkaSkip);
        Answer(app);

        app.WaitForAssertion(() => Assert.True(LeftFor("/")), Wait);
        Assert.True(Initialized());
        var initial = Store.Read(d => DataStore.Copy(d.SyncLog(UninitializedTaxpayer, SyncType.Initial)));
        // The Initial sync's log completed successfully and the taxpayer is initialized in Store.
        Assert.True(initial.IsCompletedSuccesfully);
        // The session's initialized claim is also "true" once the app has reloaded.
        Assert.Equal("true", SessionClaims()[Common.Libs.Extensions.AppClaimTypes.TaxpayerInitialized]);
    }
}
