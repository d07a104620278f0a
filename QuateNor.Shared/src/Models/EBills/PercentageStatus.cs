/*
 * Direction of a percentage change. None is 0 and is the default.
 */
namespace QuateNor.Shared.Models.EBills
{
    public enum PercentageStatus
    {
        None,
        Increase,
        Decrease
    }
}
