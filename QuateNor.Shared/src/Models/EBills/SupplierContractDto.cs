/*
 * Summarises a contract with a bill id, supplier, category, latest debt, a change percentage with
 * its status, due date, two flags and payment details.
 */
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.Scrapers.Enums;


namespace QuateNor.Shared.Models.EBills;

public class SupplierContractDto
{
    public Guid ContractId { get; set; }
    public Guid BillId { get; set; }
    public SupplierCompany Company { get; set; }
    public ContractType Category { get; set; }
    public string? Description { get; set; }
    public decimal LatestDebt { get; set; }
    /// <summary>
    /// Stored as given; this class does not compute the percentage or its status from other fields.
    /// </summary>
    public decimal DebtChangePercentage { get; set; }
    public PercentageStatus DebtChangePercentageStatus { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    /// <summary>
    /// A plain bool kept separate from IsEPaid; nothing here links the two.
    /// </summary>
    public bool Status { get; set; }
    public bool IsEPaid { get; set; }
    public string? PaymentCode { get; set; }
    public Guid? FileId { get; set; }
    public string? ClientName { get; set; }
    public decimal EPayAmount { get; set; }
}
