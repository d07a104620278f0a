/*
 * Holds one list row with an IsDebt flag, amounts, a due date and payment details, and carries
 * both a DebtType and a SupplierCompany value; nothing here ties either one to the flag.
 */
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.Supplier;

namespace QuateNor.Shared.Models.Dashboard;

public class ListWidget6Dto
{
    public Guid Id { get; set; }
    public bool IsDebt { get; set; }
    public string? Title { get; set; }
    public string? SubTitle { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Not nullable, so an unset row carries default(DateTimeOffset) rather than null.
    /// </summary>
    public DateTimeOffset DueDate { get; set; }
    public bool HasSubsidy { get; set; }
    public string? ClientName { get; set; }
    public string? PaymentCode { get; set; }
    public SupplierCompany Company { get; set; }
    public DebtType DebtType { get; set; }
    public Guid BillOrInstallmentId { get; set; }
    public decimal EPayAmount { get; set; }
}
