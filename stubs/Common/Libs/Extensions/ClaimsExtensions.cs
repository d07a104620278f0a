// Stand-in for the claim getters of Common.Libs.Extensions. The claim names are chosen here, once;
// the server stand-in writes its session claims with the same names.
using System.Globalization;
using System.Security.Claims;

namespace Common.Libs.Extensions;

public static class AppClaimTypes
{
    public const string TrackId = "track_id";
    public const string AppId = "app_id";
    public const string TenantId = "tenant_id";
    public const string TaxpayerId = "taxpayer_id";
    public const string TaxpayerActivated = "taxpayer_activated";
    public const string TaxpayerInitialized = "taxpayer_initialized";
    public const string Username = ClaimTypes.Name;
    public const string TenantType = "tenant_type";
    public const string ExpirationDate = "expiration_date";
    public const string Avatar = "avatar";
    public const string AvatarSmall = "avatar_small";
    public const string Nickname = "nickname";
}

public static class ClaimsExtensions
{
    private static string? Value(this IEnumerable<Claim> claims, string type) => claims.FirstOrDefault(c => c.Type == type)?.Value;

    private static Guid GuidValue(this IEnumerable<Claim> claims, string type) => Guid.TryParse(claims.Value(type), out var id) ? id : Guid.Empty;

    private static bool BoolValue(this IEnumerable<Claim> claims, string type) => bool.TryParse(claims.Value(type), out var value) && value;

    public static string? GetGoogleAnalyticsTrackId(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.TrackId);

    public static Guid GetAppGuidId(this IEnumerable<Claim> claims) => claims.GuidValue(AppClaimTypes.AppId);

    public static Guid GetTenantGuidId(this IEnumerable<Claim> claims) => claims.GuidValue(AppClaimTypes.TenantId);

    public static Guid GetTaxpayerGuidId(this IEnumerable<Claim> claims) => claims.GuidValue(AppClaimTypes.TaxpayerId);

    public static bool GetTaxpayerActivated(this IEnumerable<Claim> claims) => claims.BoolValue(AppClaimTypes.TaxpayerActivated);

    public static bool GetTaxpayerInitialized(this IEnumerable<Claim> claims) => claims.BoolValue(AppClaimTypes.TaxpayerInitialized);

    public static string? GetUsername(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.Username);

    public static string? GetTenantType(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.TenantType);

    public static DateTime? GetExpirationDate(this IEnumerable<Claim> claims) =>
        DateTime.TryParse(claims.Value(AppClaimTypes.ExpirationDate), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date) ? date : null;

    public static string? GetAvatar(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.Avatar);

    public static string? GetAvatarSmall(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.AvatarSmall);

    public static string? GetNickname(this IEnumerable<Claim> claims) => claims.Value(AppClaimTypes.Nickname);
}
