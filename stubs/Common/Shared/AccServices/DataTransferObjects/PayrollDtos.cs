// Stand-in for the Common.Shared.AccServices data transfer objects of payroll: one row of the payroll periods table.
namespace Common.Shared.AccServices.DataTransferObjects.Taxpayer
{
    /// <summary>A pay period of the taxpayer with the totals of its pay receipts.</summary>
    public class TaxpayerPayrollTableDto
    {
        public Guid Id { get; set; }
        public int Year { get; set; }
        public int HrmPeriodId { get; set; }
        public string? HrmPeriodText { get; set; }
        public decimal GrossSalary { get; set; }
        public decimal TotalContributions { get; set; }
        public decimal FmyContributions { get; set; }
        public decimal OtherDeductions { get; set; }
        public decimal Benefits { get; set; }
        public decimal InAdvancePayment { get; set; }
        public decimal PayableAmount { get; set; }
        public decimal TotalCost { get; set; }
    }
}
