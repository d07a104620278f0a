/*
 * Holds one tax document in three groups: submission details, insurance data and payment figures.
 */
using Common.Shared.Scrapers.Enums.Statements;

namespace QuateNor.Shared.Models.TaxDocuments;

public class TaxDocumentDto
{
    // BASIC INFORMATION
    public Guid? Id { get; set; }
    public string? Description { get; set; }
    public DateTimeOffset? SubmissionDate { get; set; }
    public string? SubmissionNumber { get; set; }
    /// <summary>
    /// Text here but an int in TaxDocumentsListDto.
    /// </summary>
    public string? Period { get; set; }
    public PeriodKindEnum Kind { get; set; }
    public StatementPeriodDetailStatusEnum Status { get; set; }
    public StatementPeriodDetailXPMEnum ChargeStatus { get; set; }

    // INSURANCE DATA
    public int? APDInsuranceDays { get; set; }
    /// <summary>
    /// Insurance figures are nullable, so a document without them keeps null rather than zero.
    /// </summary>
    public decimal? APDEarnings { get; set; }
    public decimal? APDTotalContributions { get; set; }

    // PAYMENT INFORMATION
    public string? PaymentCode { get; set; }
    /// <summary>
    /// Payment amounts are not nullable, so an unset amount reads as zero and cannot be told apart
    /// from a real zero.
    /// </summary>
    public decimal TotalAmount { get; set; }
    public decimal InstallmentAmount { get; set; }
    public DateTimeOffset? FirstInstallmentDate { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal RefundAmount { get; set; }
}
