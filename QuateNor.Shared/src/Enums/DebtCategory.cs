/*
 * Lists six debt kinds, numbered 0 to 5 in declaration order. Each Display attribute names a
 * LocalResources property, so display text is read from resources rather than written here.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Enums
{
    public enum DebtCategory
    {
        [Display(Name = nameof(LocalResources.sAADE_NonRegulated), ResourceType = typeof(LocalResources))]
        AADE_NonRegulated,
        [Display(Name = nameof(LocalResources.sAADE_Regulated), ResourceType = typeof(LocalResources))]
        AADE_Regulated,
        [Display(Name = nameof(LocalResources.sKEAO_Debts), ResourceType = typeof(LocalResources))]
        KEAO_Debts,
        [Display(Name = nameof(LocalResources.sKEAO_Regulated), ResourceType = typeof(LocalResources))]
        KEAO_Regulated,
        /// <summary>
        /// EFKA is 4 here but 3 in DebtMainCategory, so the two enums cannot be cast into each
        /// other by number.
        /// </summary>
        [Display(Name = nameof(LocalResources.sEFKA), ResourceType = typeof(LocalResources))]
        EFKA,
        [Display(Name = nameof(LocalResources.sBills), ResourceType = typeof(LocalResources))]
        Bills
    }
}
