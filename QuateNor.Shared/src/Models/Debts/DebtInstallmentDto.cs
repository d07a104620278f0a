/*
 * Describes one installment: its number, optional due date, total debt and balance, status,
 * subsidy flag and EPayAmount.
 */
namespace QuateNor.Shared.Models.Debts;

public class DebtInstallmentDto
{
    public Guid Id { get; set; }
    public int InstallmentNum { get; set; }
    /// <summary>
    /// Nullable, so an installment may carry no due date.
    /// </summary>
    public DateTimeOffset? DueDate { get; set; }
    public decimal TotalDebt { get; set; }
    public decimal TotalBalance { get; set; }
    public DebtInstallmentStatus Status { get; set; }
    public bool HasSubsidy { get; set; }
    public decimal EPayAmount { get; set; }
}
