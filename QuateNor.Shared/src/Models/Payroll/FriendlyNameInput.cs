/*
 * Pairs a supplier contract id with an optional friendly name.
 */
namespace QuateNor.Shared.Models.Payroll;

public class FriendlyNameInput
{
    public Guid SupplierContractId { get; set; }
    public string? FriendlyName { get; set; }
}
