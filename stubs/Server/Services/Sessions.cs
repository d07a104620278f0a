// Stand-in for the backend's sign-in: the session claims of a taxpayer, and the test entry that opens a session in-process.
// The subscription check (POST /session/LoginToSubscription) always refuses, so no HTTP route opens a session.
using System.Globalization;
using System.Security.Claims;
using Common.Libs.Extensions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Options;
using QuateNor.Server.Store;

namespace QuateNor.Server.Services;

internal static class SessionClaims
{
    public const string Scheme = CookieAuthenticationDefaults.AuthenticationScheme;

    /// <summary>The principal of a taxpayer of the store, with one claim per type (the AppClaimTypes names), or null when unknown.</summary>
    public static ClaimsPrincipal? Principal(StoreData data, Guid taxpayerId)
    {
        var taxpayer = data.Taxpayers.FirstOrDefault(t => t.Id == taxpayerId);
        if (taxpayer is null)
            return null;
        var tenant = data.TenantOf(taxpayer);

        var claims = new List<Claim>
        {
            new(AppClaimTypes.AppId, tenant.AppId.ToString()),
            new(AppClaimTypes.TenantId, tenant.Id.ToString()),
            new(AppClaimTypes.TaxpayerId, taxpayer.Id.ToString()),
            new(AppClaimTypes.TaxpayerActivated, taxpayer.Activated ? "true" : "false"),
            new(AppClaimTypes.TaxpayerInitialized, taxpayer.Initialized ? "true" : "false"),
            new(AppClaimTypes.Username, taxpayer.Username),
            new(AppClaimTypes.TenantType, $"Sonic.{tenant.TenantType}"),
        };
        void Add(string type, string? value)
        {
            if (!string.IsNullOrEmpty(value))
                claims.Add(new Claim(type, value));
        }
        Add(AppClaimTypes.ExpirationDate, taxpayer.ExpirationDate?.ToString("o", CultureInfo.InvariantCulture));
        Add(AppClaimTypes.TrackId, taxpayer.TrackId);
        Add(AppClaimTypes.Avatar, taxpayer.Avatar);
        Add(AppClaimTypes.AvatarSmall, taxpayer.AvatarSmall);
        Add(AppClaimTypes.Nickname, taxpayer.Nickname);

        return new ClaimsPrincipal(new ClaimsIdentity(claims, Scheme));
    }
}

public static class TestSessions
{
    /// <summary>For tests only, called in-process (e.g. with a WebApplicationFactory's Services): opens a session for a
    /// taxpayer of the data file and returns the auth cookie as "name=value", ready for a Cookie header.</summary>
    public static string OpenSession(IServiceProvider services, Guid taxpayerId)
    {
        var principal = services.GetRequiredService<DataStore>().Read(d => SessionClaims.Principal(d, taxpayerId))
            ?? throw new ArgumentException($"No taxpayer {taxpayerId} in the store.", nameof(taxpayerId));
        var options = services.GetRequiredService<IOptionsMonitor<CookieAuthenticationOptions>>().Get(SessionClaims.Scheme);
        var now = DateTimeOffset.UtcNow;
        var properties = new AuthenticationProperties { IssuedUtc = now, ExpiresUtc = now.Add(options.ExpireTimeSpan) };
        var ticket = new AuthenticationTicket(principal, properties, SessionClaims.Scheme);
        return $"{options.Cookie.Name}={options.TicketDataFormat.Protect(ticket)}";
    }
}
