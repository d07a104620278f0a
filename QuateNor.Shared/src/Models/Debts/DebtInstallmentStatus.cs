/*
 * Installment states numbered 0 to 8 in declaration order, each shown through a LocalResources
 * key. Paid is 0, so an unset status reads as Paid. Inserting a member renumbers every member
 * after it.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.Debts
{
    public enum DebtInstallmentStatus
    {
        [Display(Name = nameof(LocalResources.sPaid), ResourceType = typeof(LocalResources))]
        Paid,
        [Display(Name = nameof(LocalResources.sPaidByUser), ResourceType = typeof(LocalResources))]
        PaidByUser,
        [Display(Name = nameof(LocalResources.sPending), ResourceType = typeof(LocalResources))]
        Pending,
        /// <summary>
        /// Shown through the sPendingPayment key rather than a key named after the member.
        /// </summary>
        [Display(Name = nameof(LocalResources.sPendingPayment), ResourceType = typeof(LocalResources))]
        PendingExpiring,
        [Display(Name = nameof(LocalResources.sOverdue), ResourceType = typeof(LocalResources))]
        Overdue,
        /// <summary>
        /// Uses sKeao, the same key as DebtMainCategory.KEAO, so both show the same text.
        /// </summary>
        [Display(Name = nameof(LocalResources.sKeao), ResourceType = typeof(LocalResources))]
        Keao,
        [Display(Name = nameof(LocalResources.sOnSettlement), ResourceType = typeof(LocalResources))]
        OnSettlement,
        /// <summary>
        /// Shown through sZeroBalance.
        /// </summary>
        [Display(Name = nameof(LocalResources.sZeroBalance), ResourceType = typeof(LocalResources))]
        Zero,
        [Display(Name = nameof(LocalResources.sPaidByEpsilonPay), ResourceType = typeof(LocalResources))]
        PaidByEpsilonPay
    }
}
