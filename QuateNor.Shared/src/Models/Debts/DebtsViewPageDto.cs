/*
 * Holds one debt for a detail view: summary fields like DebtsListDto but without OnRegulation,
 * plus a short year, its installments and two image paths.
 */
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.Scrapers.Enums.Keao;

namespace QuateNor.Shared.Models.Debts;

public class DebtsViewPageDto
{
    public Guid Id { get; set; }
    public string? Description { get; set; }
    public DebtType Type { get; set; }
    public string? Year { get; set; }
    public string? ShortYear { get; set; }
    public string? PaymentCode { get; set; }
    public DateTimeOffset? CertificationDate { get; set; }
    public RegulatedStatus Status { get; set; }
    public decimal InitialAmount { get; set; }
    public decimal Balance { get; set; }
    public double Percentage { get; set; }

    /// <summary>
    /// Null unless installments are supplied, so callers must treat null and an empty sequence as
    /// different states.
    /// </summary>
    public IEnumerable<DebtInstallmentDto>? Installments { get; set; }
    /// <summary>
    /// Both image paths start as empty strings, never null on a new instance.
    /// </summary>
    public string ImagePath { get; set; } = string.Empty;
    public string ImageDarkPath { get; set; } = string.Empty;
}
