/*
 * Describes one bill card, linking it to its contract by ContractId and to the bill by BillId,
 * with supplier, title, due date, total, paid flag and payment details.
 */
using Common.Shared.AccServices.Enums.Supplier;

namespace QuateNor.Shared.Models.EBills;

public class CardsWidget2Dto
{
    public Guid ContractId { get; set; }
    public Guid BillId { get; set; }
    public SupplierCompany Company { get; set; }
    public string? Title { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    public decimal TotalAmount { get; set; }
    public bool IsPaid { get; set; }
    public string? ClientName { get; set; }
    public string? PaymentCode { get; set; }
    public decimal EPayAmount { get; set; }
}
