/*
 * Holds one pie slice: a contract category and its total amount.
 */
using Common.Shared.Scrapers.Enums;

namespace QuateNor.Shared.Models.EBills;

public class EbillsPieChartDto
{
    public ContractType Category { get; set; }
    public decimal TotalAmount { get; set; }
}
