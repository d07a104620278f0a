/*
 * Holds one bill list row linked to a contract, with provider, category, bill type, dates, total,
 * paid flag, payment details and an optional status and file id.
 */
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.Scrapers.Enums;
using Common.Shared.Scrapers.Enums.Zenith;

namespace QuateNor.Shared.Models.EBills;

public class EbillsListDto
{
    public Guid ContractId { get; set; }
    public Guid Id { get; set; }
    public SupplierCompany Provider { get; set; }
    public ContractType Category { get; set; }
    public string? ClientName { get; set; }
    public string? Description { get; set; }
    public DateTimeOffset? IssueDate { get; set; }
    public bool IsPaid { get; set; }
    /// <summary>
    /// Fully qualified, so the Zenith BillType is used even though several enum namespaces are
    /// imported.
    /// </summary>
    public Common.Shared.Scrapers.Enums.Zenith.BillType Type { get; set; }
    public decimal TotalAmount { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    /// <summary>
    /// Nullable here, unlike SupplierContractBillDto.Status, so a row may carry no status.
    /// </summary>
    public BillStatus? Status { get; set; }
    public string? PaymentCode { get; set; }
    public Guid? FileId { get; set; }
    public decimal EPayAmount { get; set; }
}
