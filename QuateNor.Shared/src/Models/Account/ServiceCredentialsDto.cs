/*
 * Carries a service login (source, username and password) with data-annotation checks whose
 * failure messages come from the sIsRequired resource in LocalResources.
 */
using System.ComponentModel.DataAnnotations;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.Account;

public class ServiceCredentialsDto
{
    public Guid? Id { get; set; }


    /// <summary>
    /// Source is a nullable enum, so Required fails only when it is null; AllowEmptyStrings has no
    /// effect on a non-string value.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public EServiceType? Source { get; set; }

    /// <summary>
    /// Username and Password start as empty strings, so a new instance fails validation until both
    /// hold non-whitespace text.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string Username { get; set; } = string.Empty;

    [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
    public string Password { get; set; } = string.Empty;
}
