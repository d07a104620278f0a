/*
 * Holds an amount, optional date text and a background color.
 */
using Metronic.Enums;

namespace QuateNor.Shared.Models.Debts;

public class StatisticsWidget5Dto
{
    public decimal Amount { get; set; }
    public string? DateText { get; set; }
    /// <summary>
    /// Defaults to Warning when no color is set.
    /// </summary>
    public BackgroundColor Color { get; set; } = BackgroundColor.Warning;
}
