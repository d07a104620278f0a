/*
 * Tests the shared resource strings and the data-annotation messages of the shared models. The
 * theory sets both resource classes to a culture and checks known strings. Validate runs every
 * validation attribute of a model and returns its failures, which the facts compare by member name
 * and message.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using Common.Localization;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Models.TaxDocuments;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Shared;

public class SharedResourceTests
{
    [Theory]
    [InlineData("")]
    [InlineData("el-GR")]
    public void Strings_resolve_from_the_embedded_resources(string culture)
    {
        // Both the invariant culture and el-GR must give the same English texts for these keys.
        LocalResources.Culture = GlobalResources.Culture = new CultureInfo(culture);
        try
        {
            Assert.Equal("Return to Home", LocalResources.s404PageButton);
            Assert.Equal("Verification code type: ", LocalResources.sCodeVerificationType);
            Assert.StartsWith("To edit your credentials,", LocalResources.sAddCredentialsNotAllowed);
            Assert.Contains("'Submitted'", LocalResources.sEmailTempBodyText1);
            Assert.Equal("January", GlobalResources.sJanuary);
        }
        finally
        {
            // The finally block resets both cultures even when an assertion fails, so tests that
            // run later see the default again.
            LocalResources.Culture = GlobalResources.Culture = null;
        }
    }

    private static List<ValidationResult> Validate(object model)
    {
        var results = new List<ValidationResult>();
        // Passing true for the last argument validates all properties, not only the Required ones.
        Validator.TryValidateObject(model, new ValidationContext(model), results, true);
        return results;
    }

    [Fact]
    public void A_fresh_credentials_form_fails_on_every_field_with_the_localized_message()
    {
        var results = Validate(new ServiceCredentialsDto());

        // The failures are expected in the order Source, Username, Password, and each carries the
        // localized required message.
        Assert.Equal(["Source", "Username", "Password"], results.SelectMany(r => r.MemberNames));
        Assert.All(results, r => Assert.Equal(LocalResources.sIsRequired, r.ErrorMessage));
    }

    [Fact]
    public void Required_rejects_null_and_blank_strings_but_not_empty_lists()
    {
        // Only the blank ClientName fails. The empty IbanList passes Required, and the non-numeric
        // Amount raises no failure.
        var payment = new EPaymentsWizardValidationDto { IbanList = [], Amount = "abc", ClientName = " " };
        Assert.Equal(["ClientName"], Validate(payment).SelectMany(r => r.MemberNames));

        var docs = new TaxDocsWizardValidationDto { Years = [], Documents = [], Recipients = [] };
        Assert.Empty(Validate(docs));
        // An unset Subject passed but an empty one fails, so the check on Subject accepts null and
        // rejects an empty string.
        docs.Subject = "";
        Assert.Equal(["Subject"], Validate(docs).SelectMany(r => r.MemberNames));
    }
}
