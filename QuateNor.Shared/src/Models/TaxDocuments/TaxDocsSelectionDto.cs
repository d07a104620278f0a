/*
 * Holds a tax document selection: an optional grid request, chosen years and documents keyed by
 * int, email recipients and subject, and flags for grid filters and a single document.
 */
using Common.Libs.Models;

namespace QuateNor.Shared.Models.TaxDocuments;

public class TaxDocsSelectionDto
{
    public DataTablePostDto? DataTablePostDto { get; set; }
    /// <summary>
    /// Both dictionaries and the recipients array start empty, never null.
    /// </summary>
    public Dictionary<int, string> SelectedYears { get; set; } = new();
    public Dictionary<int, string> SelectedDocuments { get; set; } = new();
    public string[] EmailRecipients { get; set; } = Array.Empty<string>();
    public string EmailSubject { get; set; } = string.Empty;

    public bool HasGridFilters { get; set; } = false;
    /// <summary>
    /// Nothing here ties SelectedDocumentId to HasSpecificDocument; the caller sets each one.
    /// </summary>
    public Guid? SelectedDocumentId { get; set; } = null;
    public bool HasSpecificDocument { get; set; } = false;
}
