/*
 * Two employee states whose display names come from LocalResources. Active is 0, so an unset value
 * reads as Active.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Enums
{
    public enum EmployeeStatus
    {
        [Display(Name = nameof(LocalResources.sActiveEmployees), ResourceType = typeof(LocalResources))]
        Active,
        [Display(Name = nameof(LocalResources.sInactiveEmployees), ResourceType = typeof(LocalResources))]
        Inactive
    }
}
