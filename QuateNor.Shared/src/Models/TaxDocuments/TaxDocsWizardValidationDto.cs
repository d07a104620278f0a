/*
 * Holds tax document wizard input checked by Required, with failure messages from the sIsRequired
 * resource.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.TaxDocuments;

public class TaxDocsWizardValidationDto
{
    /// <summary>
    /// For Years, Documents and Recipients, Required rejects only null, so empty collections pass.
    /// </summary>
    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public List<KeyValuePair<int, string>>? Years { get; set; }

    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public List<KeyValuePair<int, string>>? Documents { get; set; }

    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string[]? Recipients { get; set; }

    /// <summary>
    /// Starts with the sSendTaxDocs resource text read at creation, so a new instance passes this
    /// check; clearing it to empty or whitespace fails.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? Subject { get; set; } = LocalResources.sSendTaxDocs;
}
