/*
 * Renders the EpsilonPay credentials card next to an alert host for a signed-in taxpayer and
 * drives its add, edit, delete and auto-open flows. Each test signs in and lets the tenant state
 * load the session before rendering. Clicks and typing go through the renderer's dispatcher.
 * Assertions wait up to ten seconds because saves and the service's checks finish asynchronously.
 * Results are checked in three places: the card and dialog markup, the credentials saved in the
 * store, and the tenant state's HasEpsilonPay flag.
 */
using AngleSharp.Dom;
using Bunit;
using Common.Localization;
using Metronic;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client.Services;
using QuateNor.Client.Pages.Account;
using QuateNor.Shared.Resources;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.EpsilonPay;

/// <summary>
/// The EpsilonPay tab of the account page: its card and dialog, rendered with the alert host the layout gives them
/// (the account page that hosts the card is not in the build yet).
/// </summary>
public class CredentialsTests : AppTest
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private async Task<IRenderedComponent<IComponent>> RenderCard(Guid taxpayerId, bool openDialog = false)
    {
        SignIn(taxpayerId);
        // The tenant state takes the session as the app's start does (the card tells it when EpsilonPay changes).
        var ready = new TaskCompletionSource();
        // A null tag marks the load of the whole session; the handler is attached before the load
        // starts so that event cannot be missed.
        TenantState.HasChanged += tag => { if (tag is null) ready.TrySetResult(); };
        await Services.GetRequiredService<CustomAuthenticationStateProvider>().GetAuthenticationStateAsync();
        // A load that never signals fails the test after ten seconds instead of hanging it.
        await ready.Task.WaitAsync(Wait);
        // The alert host is rendered first so alerts and toasts raised by the card have somewhere
        // to appear.
        return Render(builder =>
        {
            builder.OpenComponent<AlertHost>(0);
            builder.CloseComponent();
            builder.OpenComponent<EpsilonPayCredentials>(1);
            builder.AddComponentParameter(2, nameof(EpsilonPayCredentials.OpenDialog), openDialog);
            builder.CloseComponent();
        });
    }

    /// <summary>
    /// Card inputs are read-only displays of the saved values; the dialog's inputs are the editable
    /// ones.
    /// </summary>
    private static IElement CardInput(IRenderedComponent<IComponent> card, string name) => card.Find($"#EpsilonPayCredentialsCard input[name={name}]");

    private static IElement DialogInput(IRenderedComponent<IComponent> card, string name) => card.Find($".modal input[name={name}]");

    /// <summary>Waits for the element, then finds and clicks it in one go on the renderer (no render in between).</summary>
    private static async Task Click(IRenderedComponent<IComponent> card, Func<IElement> find)
    {
        // The wait only proves the element appeared; it is found again inside InvokeAsync because
        // a render in between can replace the node.
        card.WaitForAssertion(() => find(), Wait);
        await card.InvokeAsync(() => find().Click());
    }

    /// <summary>
    /// Buttons are matched on trimmed text; the lambda throws until a match exists, which is what
    /// the wait in the overload above retries on.
    /// </summary>
    private static Task Click(IRenderedComponent<IComponent> card, string selector, string text) =>
        Click(card, () => card.FindAll(selector).First(e => e.TextContent.Trim() == text));

    /// <summary>
    /// Input raises the dialog field's change event with the value, on the renderer's dispatcher.
    /// </summary>
    private static Task Type(IRenderedComponent<IComponent> card, string name, string value) =>
        card.InvokeAsync(() => DialogInput(card, name).Input(value));

    /// <summary>
    /// Returns null when the taxpayer has no stored credentials, otherwise the three stored values,
    /// so a test can compare them in one assertion.
    /// </summary>
    private (string Username, string Password, string Key)? Saved(Guid taxpayerId) =>
        Store.Read(d => d.EpsilonPayCredentials.FirstOrDefault(c => c.TaxpayerId == taxpayerId) is { } c ? (c.Username, c.Password, c.SubscriptionKey) : ((string, string, string)?)null);

    [Fact]
    public async Task The_card_shows_the_saved_credentials_read_only()
    {
        var card = await RenderCard(ActiveTaxpayer);

        card.WaitForAssertion(() =>
        {
            Assert.Contains(LocalResources.sEpsilonPayCredentials, card.Find("#EpsilonPayCredentialsCard .card-header").TextContent);
            Assert.Equal("marinou.pay", CardInput(card, "Username").GetAttribute("value"));
            Assert.Equal("sk-demo-0001", CardInput(card, "SubscriptionKey").GetAttribute("value"));
            Assert.Equal("password", CardInput(card, "Password").GetAttribute("type"));
            Assert.True(CardInput(card, "Password").HasAttribute("disabled"));
        }, Wait);
    }

    [Fact]
    public async Task Without_credentials_the_card_prompts_to_add_them_and_the_dialog_saves_those_the_service_accepts()
    {
        var card = await RenderCard(UninitializedTaxpayer);

        await Click(card, "#EpsilonPayCredentialsCard button", LocalResources.sAddEpsilonPayCredentials);
        // The dialog counts as open while its modal carries the show class.
        card.WaitForAssertion(() => Assert.Contains("show", card.Find(".modal").ClassList), Wait);
        await Type(card, "Username", "kyriakou.pay");
        await Type(card, "Password", "pay-pass-03");
        // The key is typed with surrounding spaces, and the saved key has none, so the save trims
        // it.
        await Type(card, "SubscriptionKey", " sk-demo-0003 ");
        await Click(card, ".modal-footer button", GlobalResources.sSave);

        card.WaitForAssertion(() =>
        {
            Assert.Equal(("kyriakou.pay", "pay-pass-03", "sk-demo-0003"), Saved(UninitializedTaxpayer));
            Assert.DoesNotContain("show", card.Find(".modal").ClassList);
            Assert.Contains(LocalResources.sEpsilonPayCredentialsSave, card.Find(".toast").TextContent);
            Assert.Equal("kyriakou.pay", CardInput(card, "Username").GetAttribute("value"));
            Assert.Equal("sk-demo-0003", CardInput(card, "SubscriptionKey").GetAttribute("value"));
        }, Wait);
        // Awaiting HasEpsilonPay checks the flag once the tenant state has taken in the new
        // credentials.
        Assert.True(await TenantState.HasEpsilonPay.WaitAsync(Wait));
    }

    [Fact]
    public async Task The_dialog_refuses_a_missing_field_without_asking_the_service()
    {
        var card = await RenderCard(ActiveTaxpayer);
        await Click(card, "#EpsilonPayCredentialsCard button", LocalResources.sEdit);
        card.WaitForAssertion(() => Assert.Equal("marinou.pay", DialogInput(card, "Username").GetAttribute("value")), Wait);

        // An empty password trips the required-field check on the client.
        await Type(card, "Password", "");
        await Click(card, ".modal-footer button", GlobalResources.sSave);

        // The message appears under the Password field and the dialog stays open.
        card.WaitForAssertion(() => Assert.Equal(LocalResources.sIsRequired, card.Find(".modal [data-field=Password]").TextContent), Wait);
        Assert.Contains("show", card.Find(".modal").ClassList);

        // Typed back as it was, the form has no change to save: the only alert is that one (a post of the empty
        // password would have brought the service's refusal first).
        await Type(card, "Password", "demo-password");
        await Click(card, ".modal-footer button", GlobalResources.sSave);
        // Assert.Single shows that no other alert appeared.
        card.WaitForAssertion(() => Assert.Equal(LocalResources.sNoChangesFound, Assert.Single(card.FindAll(".swal2-html-container")).TextContent), Wait);
        Assert.Equal(("marinou.pay", "demo-password", "sk-demo-0001"), Saved(ActiveTaxpayer));
    }

    [Fact]
    public async Task The_service_refuses_wrong_credentials_and_the_saved_ones_stay()
    {
        var card = await RenderCard(ActiveTaxpayer);
        await Click(card, "#EpsilonPayCredentialsCard button", LocalResources.sEdit);
        card.WaitForAssertion(() => Assert.Equal("marinou.pay", DialogInput(card, "Username").GetAttribute("value")), Wait);

        await Type(card, "Password", "not-the-password");
        await Click(card, ".modal-footer button", GlobalResources.sSave);

        // The service's refusal appears as an alert while the dialog stays open for a correction.
        card.WaitForAssertion(() => Assert.Equal(LocalResources.sWrongCredentials, card.Find(".swal2-html-container").TextContent), Wait);
        Assert.Contains("show", card.Find(".modal").ClassList);
        Assert.Equal(("marinou.pay", "demo-password", "sk-demo-0001"), Saved(ActiveTaxpayer));
        // The card's disabled password input still holds the old value.
        Assert.Equal("demo-password", CardInput(card, "Password").GetAttribute("value"));
    }

    [Fact]
    public async Task Delete_asks_first_keeps_the_credentials_when_cancelled_and_removes_them_when_confirmed()
    {
        var card = await RenderCard(ActiveTaxpayer);
        // The icon button in the card toolbar is the delete action.
        await Click(card, () => card.Find("#EpsilonPayCredentialsCard .card-toolbar button.btn-icon"));
        await Click(card, ".swal2-actions button", GlobalResources.sCancel);
        // Cancelling closes the prompt and leaves the stored credentials in place.
        card.WaitForAssertion(() => Assert.Empty(card.FindAll(".swal2-popup")), Wait);
        Assert.NotNull(Saved(ActiveTaxpayer));

        await Click(card, () => card.Find("#EpsilonPayCredentialsCard .card-toolbar button.btn-icon"));
        card.WaitForAssertion(() => Assert.Equal(LocalResources.sEpsilonPayDeleteQuestion, card.Find(".swal2-html-container").TextContent), Wait);
        await Click(card, ".swal2-actions button", LocalResources.sDelete);

        card.WaitForAssertion(() =>
        {
            Assert.Null(Saved(ActiveTaxpayer));
            Assert.Contains(LocalResources.sAddEpsilonPayCredentials, card.Find("#EpsilonPayCredentialsCard").TextContent);
            // After deletion the card has no inputs at all, only the add prompt.
            Assert.Empty(card.FindAll("#EpsilonPayCredentialsCard input"));
        }, Wait);
        Assert.False(await TenantState.HasEpsilonPay.WaitAsync(Wait));
    }

    [Fact]
    public async Task Asked_to_open_the_dialog_the_card_opens_it_by_itself_with_the_saved_credentials()
    {
        // With OpenDialog set, the card opens the edit dialog itself, filled from the stored
        // credentials.
        var card = await RenderCard(ActiveTaxpayer, openDialog: true);

        card.WaitForAssertion(() =>
        {
            Assert.Contains("show", card.Find(".modal").ClassList);
            Assert.Equal(LocalResources.sEditCredentials, card.Find(".modal-title").TextContent);
            Assert.Equal("marinou.pay", DialogInput(card, "Username").GetAttribute("value"));
            Assert.Equal("sk-demo-0001", DialogInput(card, "SubscriptionKey").GetAttribute("value"));
        }, Wait);
    }
}
