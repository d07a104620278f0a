/*
 * Holds one tax document list row with year, submission date and number, period type and number,
 * kind, detail type, document type, category and descriptions, including a Spouse field.
 */
using Common.Shared.AccServices.Enums.Document;
using Common.Shared.Scrapers.Enums.Statements;

namespace QuateNor.Shared.Models.TaxDocuments;

public class TaxDocumentsListDto
{
    public Guid Id { get; set; }
    public int Year { get; set; }
    /// <summary>
    /// Not nullable here, unlike TaxDocumentDto.SubmissionDate, so an unset row reads
    /// default(DateTimeOffset).
    /// </summary>
    public DateTimeOffset SubmissionDate { get; set; }
    public string? SubmissionNumber { get; set; }
    public StatementTaxPeriodType PeriodType { get; set; }
    public int Period { get; set; }
    public PeriodKindEnum Kind { get; set; }
    public PeriodTypeEnum DetailType { get; set; }
    public TaxDocumentType Type { get; set; }
    public DocumentTypeCategory Category { get; set; }
    public string? ShortDescription { get; set; }
    public string? Spouse { get; set; }
    public string? Description { get; set; }
}
