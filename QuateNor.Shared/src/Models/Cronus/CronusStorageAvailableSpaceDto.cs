/*
 * Reports storage figures as longs; nothing here computes Available from Total and Used or checks
 * them against each other.
 */
namespace QuateNor.Shared.Models.Cronus;

public class CronusStorageAvailableSpaceDto
{
    public long Total { get; set; }
    public long Used { get; set; }
    public long Available { get; set; }
    public string SubscriptionId { get; set; }
    public DateTime? EndDate { get; set; }
}
