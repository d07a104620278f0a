/*
 * Describes one debt entry with its source type, regulation flag, installment number, balance,
 * optional due date, status and payment details.
 */
using Common.Shared.AccServices.Enums.Debt;

namespace QuateNor.Shared.Models.Debts;

public class DebtsDto
{
    /// <summary>
    /// Id and DebtId are separate Guids; nothing here requires them to match or to differ.
    /// </summary>
    public Guid Id { get; set; }
    public Guid DebtId { get; set; }
    public string? Description { get; set; }
    public DebtType Source { get; set; }
    public bool OnRegulation { get; set; }
    public int InstallmentNum { get; set; }
    public decimal Balance { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    public DebtInstallmentStatus Status { get; set; }
    public string? PaymentCode { get; set; }
    public bool HasSubsidy { get; set; }
    public decimal EPayAmount { get; set; }
}
