/*
 * Pairs an initial amount with a balance; no ratio or difference is computed here.
 */
namespace QuateNor.Shared.Models.Debts;

public class ChartWidget30Dto
{
    public decimal InitialAmount { get; set; }
    public decimal Balance { get; set; }
}
