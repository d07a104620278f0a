/*
 * Two bill filter periods, ThisMonth (0) and ThisYear (1).
 */
namespace QuateNor.Shared.Enums
{
    public enum BillsFilterPeriod
    {
        ThisMonth,
        ThisYear
    }
}
