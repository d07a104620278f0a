/*
 * Carries supplier login input whose username and password are required, with failure messages
 * from the sIsRequired resource.
 */
using System.ComponentModel.DataAnnotations;
using Common.Shared.AccServices.Enums.Supplier;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.EBills;

public class SupplierCredentialsDto
{
    /// <summary>
    /// Null, empty and whitespace-only values all fail because AllowEmptyStrings is false.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? Username { get; set; }

    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string? Password { get; set; }
    /// <summary>
    /// Has no Required attribute, so validation passes when Company is null.
    /// </summary>
    public SupplierCompany? Company { get; set; }
}
