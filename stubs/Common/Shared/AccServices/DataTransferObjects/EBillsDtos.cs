// Stand-in for the Common.Shared.AccServices types of the e-bills area: the supplier categories, the supplier catalogue
// entry, and what a supplier holds under a login (its supplies, the contracts the wizard adds).
using System.ComponentModel.DataAnnotations;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.Scrapers.Enums;

namespace Common.Shared.AccServices.Enums.Supplier
{
    /// <summary>The categories the add-supplier wizard offers first; a supplier's supplies fall under one of them.</summary>
    public enum SupplierType
    {
        [Display(Name = "Electricity")] Electricity,
        [Display(Name = "Water")] Water,
        [Display(Name = "Telephony")] Telephony,
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Supplier
{
    /// <summary>A supplier company in one category; inactive ones cannot be added.</summary>
    public class SupplierDto
    {
        public SupplierType Category { get; set; }
        public SupplierCompany Company { get; set; }
        public string? SupplierUrl { get; set; }
        public bool IsActive { get; set; }
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Base
{
    /// <summary>A login at a supplier and the supplies (contracts) found under it.</summary>
    public class ProviderContractDto
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
        public EServiceType? EServiceType { get; set; }
        public SupplierCompany? Company { get; set; }
        public List<ContractInfoDto> ContractListInfo { get; set; } = [];
    }

    /// <summary>A supply a supplier holds; ExistsInDatabase when it is already added.</summary>
    public class ContractInfoDto
    {
        public bool ExistsInDatabase { get; set; }
        public string SupplyNumber { get; set; } = "";
        public ContractType Category { get; set; }
        public string? Address { get; set; }
        public string? ClientName { get; set; }
        public string? Mobile { get; set; }
    }
}
