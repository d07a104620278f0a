/*
 * Describes one bill under a contract: optional file id and dates, bill type, total, status,
 * provider, payment code and EPayAmount.
 */
using Common.Shared.Scrapers.Enums.Zenith;
using Common.Shared.AccServices.Enums.Supplier;

namespace QuateNor.Shared.Models.EBills;

public class SupplierContractBillDto
{
    public Guid Id { get; set; }
    public Guid? FileId { get; set; }
    public DateTimeOffset? IssueDate { get; set; }
    public BillType BillType { get; set; }

    public decimal TotalAmount { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    /// <summary>
    /// Not nullable here, so an unset bill reads the enum's default value; EbillsListDto.Status is
    /// nullable instead.
    /// </summary>
    public BillStatus Status { get; set; }
    public SupplierCompany Provider { get; set; }
    public string? PaymentCode { get; set; }
    public decimal EPayAmount { get; set; }
}
