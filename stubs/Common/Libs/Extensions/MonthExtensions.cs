// Stand-in for the month helper of Common.Libs.Extensions that the debts overview uses.
namespace Common.Libs.Extensions;

public static class MonthExtensions
{
    /// <summary>Midnight of the first day of the date's month.</summary>
    public static DateTime BeginOfMonth(this DateTime date) => new(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
}
