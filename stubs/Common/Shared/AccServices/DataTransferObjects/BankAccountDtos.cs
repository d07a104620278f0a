// Stand-in for the Common.Shared.AccServices types of the bank accounts a company keeps on record: the request for a
// page of its IBANs (by the company's identity kind), the IBAN with its balance, and a page of results.
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;

namespace Common.Shared.AccServices
{
    /// <summary>One page of results.</summary>
    public class PagedResponse<T>
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalCount { get; set; }
        public IEnumerable<T> Results { get; set; } = [];
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Requests.BankAccounts
{
    /// <summary>What identifies the company whose accounts are asked for.</summary>
    public enum CompanyIdentityTypeEnum { AFM, GEMI }

    public class GetIbanAccountsRequest
    {
        public CompanyIdentityTypeEnum KeyType { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Responses.BankAccounts
{
    public class GetIbanAccountsResponse
    {
        public string Iban { get; set; } = string.Empty;
        public decimal Balance { get; set; }
    }

    public static class GetIbanAccountsResponseExtensions
    {
        /// <summary>The account as the payment service lists it: its IBAN, with the balance available.</summary>
        public static UserBankAccountResponseDto ConvertModelToDto(this GetIbanAccountsResponse account) =>
            new() { Iban = account.Iban, AvailableBalance = account.Balance, AccountBalance = account.Balance };
    }
}
