// Stand-in for the backend's session endpoints and the subscription portal's check behind the login.
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Taxpayer;
using Common.Shared.AccServices.DataTransferObjects.Tenant;
using Microsoft.AspNetCore.Authentication;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Server.Endpoints;

public static class SessionEndpoints
{
    public const string SubscriptionRefused = "The subscription service is not available: the subscription could not be verified.";

    /// <param name="app">Where the public routes go.</param>
    /// <param name="api">Where the routes that need a session go.</param>
    public static void MapSessionEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // The subscription (licence) check. Its body is a CronusLoginDto; the stand-in reads none of it and always
        // refuses: it never opens a session.
        app.MapPost("/session/LoginToSubscription", () => Results.Text(SubscriptionRefused, "text/plain", statusCode: StatusCodes.Status403Forbidden));

        // Re-issues the cookie with the taxpayer's current claims (activated / initialized may have changed).
        app.MapPost("/session/TaxpayerInfoInitiated", async (HttpContext http, DataStore store) =>
        {
            if (http.User.Identity?.IsAuthenticated != true)
                return Results.Ok();
            var principal = store.Read(d => SessionClaims.Principal(d, http.User.Claims.GetTaxpayerGuidId()));
            if (principal is null)
                await http.SignOutAsync(SessionClaims.Scheme);
            else
                await http.SignInAsync(SessionClaims.Scheme, principal);
            return Results.Ok();
        });

        app.MapGet("/session/Logout", async (HttpContext http) =>
        {
            await http.SignOutAsync(SessionClaims.Scheme);
            return Results.Redirect("/");
        });

        api.MapGet("/session/Claims", (ClaimsPrincipal user) =>
            user.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.First().Value));

        api.MapGet("/session/tenantInfo", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var tenant = d.TenantOf(d.Taxpayer(user.Claims.GetTaxpayerGuidId()));
            return new TenantDto { Id = tenant.Id, Title = tenant.Title, TIN = tenant.TIN, TenantType = tenant.TenantType };
        }));

        api.MapGet("/session/taxpayerInfo", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            return new TaxpayerDto { Id = taxpayer.Id, TIN = taxpayer.TIN, IsInitialSyncCompleted = taxpayer.Initialized };
        }));
    }
}
