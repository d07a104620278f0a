/*
 * Holds a token and a refresh token with optional expiry times, two account flags and the
 * subscription list.
 */
namespace QuateNor.Shared.Models.Cronus;

public class CronusAccountDto
{
    public string? Jwt { get; set; }
    public DateTime? JwtExpiration { get; set; }
    public string? JwtRefreshToken { get; set; }
    public DateTime? JwtRefreshTokenExpiration { get; set; }
    public bool IsMerchant { get; set; }
    public bool IsSandbox { get; set; }
    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    public CronusSubscriptionDto[] Subscriptions { get; set; }
}
