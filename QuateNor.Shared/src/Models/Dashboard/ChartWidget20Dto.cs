/*
 * Holds one summed amount keyed by an int Year and Month; neither value is range-checked.
 */
namespace QuateNor.Shared.Models.Dashboard;

public class ChartWidget20Dto
{
    public decimal SumAmount { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
}
