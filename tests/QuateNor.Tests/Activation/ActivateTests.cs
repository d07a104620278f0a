/*
 * Walks the /activate flow of the whole App: one taxpayer lands straight on a chooser of how to
 * receive a one-time code, while a natural person first confirms or types the TIN to activate. A
 * sent code lands in Outbox, where the tests read it back and type it into six one-character
 * boxes; the TaxisNet route takes a username and password instead. Success shows as the app
 * leaving for /initiate, the taxpayer activated in Store and the session's activated claim set.
 * Panels are hidden with d-none rather than removed, so most checks ask whether an element is
 * Shown rather than whether it exists.
 */
using AngleSharp.Dom;
using Bunit;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Activation;

public class ActivateTests : ActivationTest
{
    /// <summary>Shown: no hidden (d-none) container around it.</summary>
    private static bool Shown(IElement element) => element.Closest(".d-none") is null;

    /// <summary>
    /// Signs in InactiveTaxpayer and waits for the chooser's radio options; given a method, it
    /// fires a change on the option with that value, and otherwise leaves the default, sms,
    /// checked.
    /// </summary>
    private IRenderedComponent<App> StartOnChooser(string? method = null)
    {
        SignIn(InactiveTaxpayer);
        var app = Start("/activate");
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("input[name=kind_option]")), Wait);
        if (method is not null)
            app.Find($"input[name=kind_option][value={method}]").Change(method);
        return app;
    }

    /// <summary>
    /// Clicks the only button that is not a submit, which sends the code, then waits until the
    /// first code box is shown, the sign that the code step is open.
    /// </summary>
    private IRenderedComponent<App> SendCode(string method = "sms")
    {
        var app = StartOnChooser(method);
        app.Find("button:not([type=submit])").Click();
        app.WaitForAssertion(() => Assert.True(Shown(app.Find("input[maxlength='1']"))), Wait);
        return app;
    }

    /// <summary>
    /// Fills the boxes from the first one: box i gets character i through an input and then a
    /// keyup. A code shorter than six leaves the remaining boxes empty, and the tests rely on that
    /// to keep activation disabled.
    /// </summary>
    private static void TypeCode(IRenderedComponent<App> app, string code)
    {
        for (var i = 0; i < code.Length; i++)
        {
            var box = app.FindAll("input[maxlength='1']")[i];
            box.Input(code[i].ToString());
            // The box is found again after the input, since the render it triggers can leave the
            // earlier element reference out of date.
            app.FindAll("input[maxlength='1']")[i].KeyUp(code[i].ToString());
        }
    }

    /// <summary>
    /// Each field gets its value and then a keyup, and the tests then wait for the activation
    /// button to enable; the keyup's key is not the value typed.
    /// </summary>
    private static void TypeLogin(IRenderedComponent<App> app, string username, string password)
    {
        app.Find("input[name=email]").Input(username);
        app.Find("input[name=email]").KeyUp("a");
        app.Find("input[name=password]").Input(password);
        app.Find("input[name=password]").KeyUp("a");
    }

    /// <summary>
    /// StartsWith, not equality, so a label followed by a countdown such as "(5)" still matches;
    /// hidden buttons are skipped.
    /// </summary>
    private static IElement Button(IRenderedComponent<App> app, string text) =>
        app.FindAll("button").First(b => b.TextContent.StartsWith(text) && Shown(b));

    /// <summary>
    /// First clickable span whose markup contains the given icon name.
    /// </summary>
    private static IElement TinIcon(IRenderedComponent<App> app, string icon) =>
        app.FindAll("span[style='cursor:pointer']").First(s => s.InnerHtml.Contains(icon));

    /// <summary>
    /// The first shown span starting with the TIN label; it holds the TIN currently picked.
    /// </summary>
    private static string ShownTin(IRenderedComponent<App> app) =>
        app.FindAll("span").First(s => s.TextContent.StartsWith(LocalResources.sTin) && Shown(s)).TextContent;

    [Fact]
    public void A_taxpayer_of_a_business_tenant_chooses_how_to_get_the_code_from_the_official_contact()
    {
        var app = StartOnChooser();

        var options = app.FindAll("input[name=kind_option]");
        // Both methods are offered, sms first and checked by default, each with its contact shown
        // in the markup.
        Assert.Equal(["sms", "email"], options.Select(o => o.GetAttribute("value")));
        Assert.True(options[0].HasAttribute("checked"));
        Assert.False(options[1].HasAttribute("checked"));
        Assert.Contains("6900000002", app.Markup);
        Assert.Contains("nikos.andreadis@example.com", app.Markup);
        // The TaxisNet line names the TIN; no TIN picker, and no way back from the chooser.
        Assert.Contains("800000025", app.Find("a.primary").ParentElement!.TextContent);
        Assert.Empty(app.FindAll("input[name=selecttin]"));
        // The back button is either missing or hidden on this route, since the chooser is where
        // this taxpayer starts.
        Assert.DoesNotContain(app.FindAll("button"), b => b.TextContent.StartsWith(LocalResources.sActivatePrevious) && Shown(b));
    }

    [Fact]
    public void A_natural_person_first_confirms_the_TIN_to_activate()
    {
        SignIn(PhysicalTaxpayer);
        var app = Start("/activate");

        app.WaitForAssertion(() => Assert.Contains(LocalResources.sActivateSelectTIN, app.Find("h2").TextContent), Wait);
        Assert.Contains("800000041", ShownTin(app));
        Assert.Empty(app.FindAll("input[name=kind_option]"));
    }

    [Fact]
    public void Confirming_the_shown_TIN_offers_the_methods_of_its_contact_and_back_returns_to_the_picker()
    {
        SignIn(PhysicalTaxpayer);
        var app = Start("/activate");
        app.WaitForAssertion(() => Assert.Contains("800000041", ShownTin(app)), Wait);

        // Submitting with the shown TIN unchanged confirms it and opens the chooser.
        app.Find("form").Submit();

        // AADE holds only an e-mail for this TIN.
        app.WaitForAssertion(() =>
        {
            var option = app.Find("input[name=kind_option]");
            Assert.Equal("email", option.GetAttribute("value"));
            Assert.True(option.HasAttribute("checked"));
        }, Wait);
        Assert.Contains("petros.vlachos@example.com", app.Markup);
        // Confirming the same TIN leaves the taxpayer's TIN in Store unchanged.
        Assert.Equal("800000041", Store.Read(d => d.Taxpayer(PhysicalTaxpayer).TIN));

        // Back returns to the picker, with the TIN still shown and no chooser options left in the
        // markup.
        Button(app, LocalResources.sActivatePrevious).Click();
        app.WaitForAssertion(() => Assert.Contains("800000041", ShownTin(app)), Wait);
        Assert.Empty(app.FindAll("input[name=kind_option]"));
    }

    [Fact]
    public void A_typed_TIN_becomes_the_taxpayers_and_without_official_contact_it_activates_with_TaxisNet_only()
    {
        SignIn(PhysicalTaxpayer);
        var app = Start("/activate");
        // Clicking the art005 icon shows the TIN input, and submit stays disabled while it is
        // open.
        app.WaitForAssertion(() => TinIcon(app, "art005").Click(), Wait);
        app.WaitForAssertion(() => Assert.True(Shown(app.Find("input[name=selecttin]"))), Wait);
        Assert.True(app.Find("button[type=submit]").HasAttribute("disabled"));

        // The typed TIN takes effect only when the arr012 icon is clicked, which also re-enables
        // submit.
        app.Find("input[name=selecttin]").Input("800000058");
        TinIcon(app, "arr012").Click();
        app.WaitForAssertion(() =>
        {
            Assert.Contains("800000058", ShownTin(app));
            Assert.False(app.Find("button[type=submit]").HasAttribute("disabled"));
        }, Wait);
        app.Find("form").Submit();

        // AADE holds no phone and no e-mail for 800000058: only the TaxisNet panel, for that TIN.
        app.WaitForAssertion(() => Assert.True(Shown(app.Find("input[name=password]"))), Wait);
        // The typed TIN was saved on the taxpayer when the form was submitted, before any
        // activation.
        Assert.Equal("800000058", Store.Read(d => d.Taxpayer(PhysicalTaxpayer).TIN));
        // No chooser option is shown, so the only way to activate is the TaxisNet panel.
        Assert.All(app.FindAll("input[name=kind_option]"), o => Assert.False(Shown(o)));
        Assert.Contains("800000058", app.Find("h1").ParentElement!.TextContent);

        TypeLogin(app, "vlachosco", "taxis-pass-05");
        app.WaitForAssertion(() => Assert.False(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        app.Find("form").Submit();

        // Activation through TaxisNet leads to /initiate like the code route does.
        app.WaitForAssertion(() => Assert.True(LeftFor("/initiate")), Wait);
        Assert.True(Activated(PhysicalTaxpayer));
    }

    /// <summary>
    /// Covers a value too short, one with a letter and an empty one; each case passes the resource
    /// key of its expected message.
    /// </summary>
    [Theory]
    [InlineData("12345", nameof(LocalResources.sTinLengthValidation))]
    [InlineData("80000005a", nameof(LocalResources.sTinLengthValidation))]
    [InlineData("", nameof(LocalResources.sIsRequired))]
    public void A_typed_TIN_needs_nine_digits_and_cancel_keeps_the_shown_one(string typed, string message)
    {
        SignIn(PhysicalTaxpayer);
        var app = Start("/activate");
        app.WaitForAssertion(() => TinIcon(app, "art005").Click(), Wait);
        app.WaitForAssertion(() => app.Find("input[name=selecttin]"), Wait);

        // A digit goes in first so that the empty case actually clears a value the field held.
        app.Find("input[name=selecttin]").Input("8");
        app.Find("input[name=selecttin]").Input(typed);
        TinIcon(app, "arr012").Click();

        // The key is resolved through the resource manager, so the check follows the current
        // culture's text.
        var expected = LocalResources.ResourceManager.GetString(message)!;
        app.WaitForAssertion(() => Assert.Contains(expected, app.Find(".invalid-feedback, .fv-plugins-message-container").TextContent), Wait);
        Assert.True(Shown(app.Find("input[name=selecttin]")));
        Assert.True(app.Find("button[type=submit]").HasAttribute("disabled"));

        // The arr011 icon closes the input without applying it: the message goes, submit
        // re-enables, and the earlier TIN is still the one shown.
        TinIcon(app, "arr011").Click();
        app.WaitForAssertion(() =>
        {
            Assert.False(Shown(app.Find("input[name=selecttin]")));
            Assert.False(app.Find("button[type=submit]").HasAttribute("disabled"));
        }, Wait);
        Assert.DoesNotContain(expected, app.Markup);
        Assert.Contains("800000041", ShownTin(app));
    }

    [Fact]
    public void A_TIN_that_is_not_one_of_the_taxpayers_is_refused_and_the_picker_stays()
    {
        SignIn(PhysicalTaxpayer);
        var app = Start("/activate");
        app.WaitForAssertion(() => TinIcon(app, "art005").Click(), Wait);
        app.WaitForAssertion(() => app.Find("input[name=selecttin]").Input("800000017"), Wait);
        TinIcon(app, "arr012").Click();
        app.WaitForAssertion(() => Assert.Contains("800000017", ShownTin(app)), Wait);

        app.Find("form").Submit();

        // Answer returns the popup's text, which names the refused TIN.
        Assert.Contains("The TIN 800000017 is not one of the TINs of your account.", Answer(app));
        app.WaitForAssertion(() => Assert.False(app.Find("button[type=submit]").HasAttribute("disabled")), Wait);
        Assert.Contains("800000017", ShownTin(app));
        Assert.Empty(app.FindAll("input[name=kind_option]"));
        // Store still holds the earlier TIN, so a refused TIN is never saved.
        Assert.Equal("800000041", Store.Read(d => d.Taxpayer(PhysicalTaxpayer).TIN));
    }

    [Theory]
    [InlineData("sms", OutboxChannel.Sms, "6900000002")]
    [InlineData("email", OutboxChannel.Email, "nikos.andreadis@example.com")]
    public void Send_code_sends_a_six_digit_code_to_the_chosen_contact_and_locks_the_way_back(string method, OutboxChannel channel, string to)
    {
        var app = SendCode(method);

        // Exactly one message, sent over the chosen channel to that method's contact.
        var sent = Assert.Single(Outbox.Messages);
        Assert.Equal(channel, sent.Channel);
        Assert.Equal(to, sent.To);
        // The code is exactly six decimal digits.
        Assert.Matches("^[0-9]{6}$", sent.Code);
        Assert.Contains(to, app.Find("h1").ParentElement!.TextContent);
        // Every box starts empty.
        Assert.All(app.FindAll("input[maxlength='1']"), box => Assert.Equal("", box.GetAttribute("value")));
        app.WaitForAssertion(() =>
        {
            Assert.True(Button(app, LocalResources.sActivation).HasAttribute("disabled"));
            Assert.True(Button(app, LocalResources.sCodeVerificationResend).HasAttribute("disabled"));
            var back = Button(app, LocalResources.sActivatePrevious);
            Assert.True(back.HasAttribute("disabled"));
            // Back stays disabled with a countdown of one to five in parentheses at the end of its
            // label.
            Assert.Matches(@"\([1-5]\)$", back.TextContent);
        }, Wait);
        // The chooser is hidden once a code has been sent.
        Assert.All(app.FindAll("input[name=kind_option]"), o => Assert.False(Shown(o)));
    }

    [Fact]
    public void Resend_stays_locked_for_five_seconds_then_sends_another_code_and_locks_again()
    {
        var app = SendCode();
        var sentAt = DateTime.UtcNow;

        // Waits for the lock to lapse; at the same moment back loses its countdown suffix and
        // becomes enabled.
        app.WaitForAssertion(() =>
        {
            Assert.False(Button(app, LocalResources.sCodeVerificationResend).HasAttribute("disabled"));
            Assert.Equal(LocalResources.sActivatePrevious, Button(app, LocalResources.sActivatePrevious).TextContent);
            Assert.False(Button(app, LocalResources.sActivatePrevious).HasAttribute("disabled"));
        }, Wait);
        // More than four seconds passed between the send and the unlock, so the lock was not
        // lifted early.
        Assert.True(DateTime.UtcNow - sentAt > TimeSpan.FromSeconds(4));

        Button(app, LocalResources.sCodeVerificationResend).Click();

        // A second message goes to the same contact, and the countdown and the resend lock start
        // over.
        app.WaitForAssertion(() => Assert.Equal(2, Outbox.Messages.Count), Wait);
        Assert.All(Outbox.Messages, m => Assert.Equal("6900000002", m.To));
        app.WaitForAssertion(() =>
        {
            Assert.True(Button(app, LocalResources.sCodeVerificationResend).HasAttribute("disabled"));
            Assert.Matches(@"\([1-5]\)$", Button(app, LocalResources.sActivatePrevious).TextContent);
        }, Wait);
    }

    [Fact]
    public void The_six_digit_code_activates_the_taxpayer_and_moves_on_to_the_import()
    {
        var app = SendCode();
        var code = Outbox.Messages.Single().Code!;

        // Five of the six digits keep the activation button disabled.
        TypeCode(app, code[..5]);
        app.WaitForAssertion(() => Assert.True(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        // Retyping all six from the first box fills the remaining one and enables activation.
        TypeCode(app, code);
        app.WaitForAssertion(() => Assert.False(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        app.Find("form").Submit();

        app.WaitForAssertion(() => Assert.True(LeftFor("/initiate")), Wait);
        Assert.True(Activated(InactiveTaxpayer));
        // Besides Store, the session's activated claim is now "true".
        Assert.Equal("true", SessionClaims()[Common.Libs.Extensions.AppClaimTypes.TaxpayerActivated]);
    }

    [Fact]
    public void A_wrong_code_is_refused_with_its_message_and_the_boxes_are_cleared()
    {
        var app = SendCode();
        var code = Outbox.Messages.Single().Code!;
        // Each digit is shifted by one with 9 wrapping to 0, so every position differs; for
        // example 190283 becomes 201394.
        var wrong = new string(code.Select(c => c == '9' ? '0' : (char)(c + 1)).ToArray());

        TypeCode(app, wrong);
        app.WaitForAssertion(() => Assert.False(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        app.Find("form").Submit();

        Assert.Contains(LocalResources.sWrongOTP, Answer(app));
        // After the refusal every box is empty and enabled again, ready for another try.
        app.WaitForAssertion(() => Assert.All(app.FindAll("input[maxlength='1']"), box =>
        {
            Assert.Equal("", box.GetAttribute("value"));
            Assert.False(box.HasAttribute("disabled"));
        }), Wait);
        Assert.False(Activated(InactiveTaxpayer));
        Assert.False(LeftFor("/initiate"));
        // The session claim stays "false" and the app does not leave the page.
        Assert.Equal("false", SessionClaims()[Common.Libs.Extensions.AppClaimTypes.TaxpayerActivated]);
    }

    [Fact]
    public void TaxisNet_credentials_activate_the_taxpayer_and_are_kept_as_the_ACC_login()
    {
        var app = StartOnChooser();
        // The primary link on the chooser opens the TaxisNet panel for the taxpayer's TIN.
        app.Find("a.primary").Click();

        app.WaitForAssertion(() => Assert.True(Shown(app.Find("input[name=password]"))), Wait);
        Assert.Contains(LocalResources.sTaxisCredentialsVerification, app.Find("h1").TextContent);
        Assert.Contains("800000025", app.Find("h1").ParentElement!.TextContent);
        Assert.True(Button(app, LocalResources.sActivation).HasAttribute("disabled"));

        TypeLogin(app, "nandreadis", "taxis-pass-02");
        app.WaitForAssertion(() => Assert.False(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        app.Find("form").Submit();

        app.WaitForAssertion(() => Assert.True(LeftFor("/initiate")), Wait);
        Assert.True(Activated(InactiveTaxpayer));
        var saved = Store.Read(d => d.Credentials.Single(c => c.TaxpayerId == InactiveTaxpayer));
        // The TaxisNet username is kept under the ACC source.
        Assert.Equal((EServiceType.ACC, "nandreadis"), (saved.Source, saved.Username));
        // No code was sent on this route.
        Assert.Empty(Outbox.Messages);
    }

    [Fact]
    public void Wrong_TaxisNet_credentials_are_refused_with_their_message()
    {
        var app = StartOnChooser();
        app.Find("a.primary").Click();
        app.WaitForAssertion(() => Assert.True(Shown(app.Find("input[name=password]"))), Wait);

        TypeLogin(app, "nandreadis", "taxis-pass-01");
        app.WaitForAssertion(() => Assert.False(Button(app, LocalResources.sActivation).HasAttribute("disabled")), Wait);
        app.Find("form").Submit();

        Assert.Contains(LocalResources.sWrongCredentials, Answer(app));
        // The refusal clears the password field.
        app.WaitForAssertion(() => Assert.Equal("", app.Find("input[name=password]").GetAttribute("value")), Wait);
        Assert.False(Activated(InactiveTaxpayer));
        // No credential row is saved for the taxpayer after a refusal.
        Assert.DoesNotContain(Store.Read(d => d.Credentials.ToList()), c => c.TaxpayerId == InactiveTaxpayer);
    }
}
