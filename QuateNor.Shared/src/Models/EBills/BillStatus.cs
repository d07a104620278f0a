/*
 * Bill states numbered 0 to 5. The resource keys are shared with DebtInstallmentStatus, but the
 * numbers differ.
 */
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Shared.Models.EBills
{
    public enum BillStatus
    {
        [Display(Name = nameof(LocalResources.sPaid), ResourceType = typeof(LocalResources))]
        Paid,
        /// <summary>
        /// Pending is 1 here and 2 in DebtInstallmentStatus. PaidByEpsilonPay is 5 here and 8
        /// there, so the two enums cannot be cast into each other by number.
        /// </summary>
        [Display(Name = nameof(LocalResources.sPending), ResourceType = typeof(LocalResources))]
        Pending,
        [Display(Name = nameof(LocalResources.sPendingPayment), ResourceType = typeof(LocalResources))]
        PendingExpiring,
        [Display(Name = nameof(LocalResources.sOverdue), ResourceType = typeof(LocalResources))]
        Overdue,
        [Display(Name = nameof(LocalResources.sArchive), ResourceType = typeof(LocalResources))]
        Archive,
        [Display(Name = nameof(LocalResources.sPaidByEpsilonPay), ResourceType = typeof(LocalResources))]
        PaidByEpsilonPay
    }
}
