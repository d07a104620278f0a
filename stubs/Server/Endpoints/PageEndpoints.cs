// Stand-in for the outside pages the client sends the user to (subscription portal, feedback form, terms), and the
// file route of the document storage.
using System.Net;
using System.Security.Claims;
using Common.Libs.Extensions;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Server.Endpoints;

public static class PageEndpoints
{
    public static void MapPageEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        app.MapGet("/redirect/ToCronus", (ClaimsPrincipal user, DataStore store) =>
        {
            var subscription = user.Identity?.IsAuthenticated == true
                ? store.Read(d => d.Taxpayers.FirstOrDefault(t => t.Id == user.Claims.GetTaxpayerGuidId()) is { } t
                    ? $"Subscription of {t.Username}: {t.SubscriptionName}, until {t.ExpirationDate:yyyy-MM-dd}."
                    : null)
                : null;
            return Page("Subscription portal", "This page stands in for the subscription portal, where a user buys and manages a subscription and signs in.", subscription);
        });

        app.MapGet("/redirect/ToFeedbackForm", () =>
            Page("Feedback form", "This page stands in for the support and feedback form."));

        app.MapGet("/redirect/ToTermsAndConditions", () =>
            Page("Terms and conditions", "This page stands in for the terms and conditions of the service."));

        // A stored document, for its owner only.
        api.MapGet("/files/{id:guid}", (Guid id, ClaimsPrincipal user, DocumentStore documents) =>
            documents.Get(id) is { } doc && doc.TaxpayerId == user.Claims.GetTaxpayerGuidId()
                ? Results.File(doc.File.Content, doc.File.ContentType, doc.File.FileName)
                : Results.NotFound());
    }

    internal static IResult Page(string title, string text, string? extra = null) => Results.Content(
        $"""
        <!DOCTYPE html>
        <html><head><meta charset="utf-8"><title>{WebUtility.HtmlEncode(title)}</title></head>
        <body><h1>{WebUtility.HtmlEncode(title)}</h1><p>{WebUtility.HtmlEncode(text)}</p>{(extra is null ? "" : $"<p>{WebUtility.HtmlEncode(extra)}</p>")}<p><a href="/">Back to the app</a></p></body></html>
        """, "text/html");
}
