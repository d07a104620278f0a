/*
 * Holds a summed amount for an optional debt category together with a MinDate value.
 */
using QuateNor.Shared.Enums;

namespace QuateNor.Shared.Models.Dashboard;

public class CardsWidget1Dto
{
    public DebtCategory? Category { get; set; }
    public decimal SumAmount { get; set; }
    public DateTimeOffset? MinDate { get; set; }
}
