/*
 * Holds five nullable totals, so a missing figure stays null instead of reading as zero.
 */
namespace QuateNor.Shared.Models.Debts;

public class CardWidget26Dto
{
    public decimal? AadeCurrent { get; set; }
    public decimal? AadeOnRegulation { get; set; }
    public decimal? KeaoDebts { get; set; }
    public decimal? KeaoOnRegulation { get; set; }
    public decimal? Efka { get; set; }
}
