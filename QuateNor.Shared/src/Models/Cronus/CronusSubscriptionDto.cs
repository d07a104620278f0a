/*
 * Describes one subscription entry: a raw status, identifiers, two URLs, a default flag and an
 * optional expiry date.
 */
namespace QuateNor.Shared.Models.Cronus;

public class CronusSubscriptionDto
{
    /// <summary>
    /// A plain int rather than an enum, so no named values constrain it.
    /// </summary>
    public int Status { get; set; }

    public string? ItemIdentifier { get; set; }
    public string? ItemDescription { get; set; }

    public string? Name { get; set; }
    public string? SubscriptionUserId { get; set; }
    public string? AppIdentifier { get; set; }
    public string? Url1 { get; set; }
    public string? Url2 { get; set; }
    public bool IsDefault { get; set; }
    public DateTime? ExpirationDate { get; set; }
}
