/*
 * Carries three login inputs, all nullable, with no validation attached.
 */
namespace QuateNor.Shared.Models.Cronus;

public class CronusLoginDto
{
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? SubscriptionKey { get; set; }
}
