/*
 * Holds one payroll receipt for an employee: year and period, insurance days, salary, earnings,
 * contributions, advance and balance payments, an update date and an optional file id.
 */
namespace QuateNor.Shared.Models.Payroll;

public class ReceiptDto
{
    public Guid Id { get; set; }
    public int Year { get; set; }
    public string? HrmPeriodText { get; set; }
    public int InsuranceDays { get; set; }
    /// <summary>
    /// All amounts are stored as given; this class does not derive BalancePayment or any other
    /// figure from the rest.
    /// </summary>
    public decimal SalaryAgreed { get; set; }
    public decimal TotalEarnings { get; set; }
    public decimal InsuranceContributions { get; set; }
    public decimal FmyContributions { get; set; }
    public decimal InAdvancePayment { get; set; }
    public decimal BalancePayment { get; set; }
    public Guid EmployeeId { get; set; }
    public DateTimeOffset UpdateDate { get; set; }
    public Guid? FileId { get; set; }
    public DateTimeOffset? HrmPeriodDate { get; set; }
}
