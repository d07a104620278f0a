/*
 * Four main debt groups with explicit values 1 to 4, each shown through a LocalResources key.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Enums
{
    public enum DebtMainCategory
    {
        [Display(Name = nameof(LocalResources.sAADE), ResourceType = typeof(LocalResources))]
        AADE = 1,
        [Display(Name = nameof(LocalResources.sKeao), ResourceType = typeof(LocalResources))]
        KEAO = 2,
        [Display(Name = nameof(LocalResources.sEFKA), ResourceType = typeof(LocalResources))]
        EFKA = 3,
        [Display(Name = nameof(LocalResources.sBills), ResourceType = typeof(LocalResources))]
        Bills = 4
    }
}
