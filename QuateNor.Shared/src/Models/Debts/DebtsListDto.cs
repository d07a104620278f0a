/*
 * Holds one debt list row with type, regulation flag, a text year, certification date, status,
 * amounts and a percentage.
 */
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.Scrapers.Enums.Keao;

namespace QuateNor.Shared.Models.Debts;

public class DebtsListDto
{
    public Guid Id { get; set; }
    public string? Description { get; set; }
    public DebtType Type { get; set; }
    public bool OnRegulation { get; set; }
    public string? Year { get; set; }
    public string? PaymentCode { get; set; }
    public DateTimeOffset? CertificationDate { get; set; }
    public RegulatedStatus Status { get; set; }
    public decimal InitialAmount { get; set; }
    public decimal Balance { get; set; }
    /// <summary>
    /// A double while the amounts are decimal, and stored as given rather than derived from
    /// InitialAmount and Balance.
    /// </summary>
    public double Percentage { get; set; }
}
