/*
 * Holds a subject and recipients checked by Required, with failure messages from the sIsRequired
 * resource.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.Payroll;


public class PayrollDocsWizardValidationDto
{
    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? Subject { get; set; }

    /// <summary>
    /// Only null fails, so an empty array passes and no address format is checked.
    /// </summary>
    [Required(ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string[]? Recipients { get; set; }
}
