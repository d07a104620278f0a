/*
 * Holds email recipients, a subject and an optional document id; recipients start as an empty
 * array, not null.
 */
namespace QuateNor.Shared.Models.Payroll;

public class PayrollEmailReceiptDto
{
    public string[] EmailRecipients { get; set; } = Array.Empty<string>();
    public string? EmailSubject { get; set; }
    public Guid? SelectedDocumentId { get; set; }
}
