/*
 * Holds wizard input checked by Required, with failure messages from the sIsRequired resource.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.EPayments;

public class EPaymentsWizardValidationDto
{
    /// <summary>
    /// Required rejects only null here, so an empty list passes.
    /// </summary>
    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public List<KeyValuePair<int, string>>? IbanList { get; set; }

    /// <summary>
    /// Kept as text; Required rejects null, empty or whitespace, but no number format is checked.
    /// </summary>
    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? Amount { get; set; }

    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? ClientName { get; set; }
}
