/*
 * Describes one supplier contract with its provider, contact and code fields, a friendly name, an
 * open amount with optional expiry date, a display color, two image paths and its bills.
 */
using Common.Shared.Scrapers.Enums;
using Common.Shared.AccServices.Enums.Supplier;
using Metronic.Enums;

namespace QuateNor.Shared.Models.EBills;

public class ProvidersDto
{
    public Guid Id { get; set; }
    /// <summary>
    /// Free text kept next to the SupplierCompany enum; nothing here keeps the two in step.
    /// </summary>
    public string? Provider { get; set; }
    public string? Title { get; set; }
    public SupplierCompany SupplierCompany { get; set; }
    public ContractType Category { get; set; }
    public string? ClientName { get; set; }
    public string? Address { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public string? SupplyNumber { get; set; }
    public string? ClientCode { get; set; }
    public string? FriendlyName { get; set; }
    public decimal OpenAmount { get; set; }
    public BackgroundColor BackgroundColor { get; set; }

    public DateTimeOffset? OpenAmountExpDate { get; set; }
    /// <summary>
    /// Null unless a caller supplies the bills; each entry is a SupplierContractBillDto.
    /// </summary>
    public IEnumerable<SupplierContractBillDto>? Bills { get; set; }
    /// <summary>
    /// Image paths default to empty strings, never null on a new instance.
    /// </summary>
    public string ImagePath { get; set; } = string.Empty;
    public string ImageDarkPath { get; set; } = string.Empty;
}
