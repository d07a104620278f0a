/*
 * Pairs an optional email address with an optional phone number; either may be null.
 */
namespace QuateNor.Shared.Models.Activation;

public class OfficialContactInfo
{
    public string? Email { get; set; }
    public string? Phone { get; set; }
}
