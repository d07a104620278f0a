/*
 * Four filter choices, numbered 0 to 3 in declaration order.
 */
namespace QuateNor.Shared.Enums
{
    public enum FilterPeriod
    {
        ThisMonth,
        PreviousMonth,
        NextMonth,
        OverdueOnly
    }
}
