// Stand-in for the Common.Shared.AccServices taxpayer enums. The library holds them in two namespaces
// that differ only in case (Enums.TaxPayer and Enums.Taxpayer), and the project uses both.
namespace Common.Shared.AccServices.Enums.TaxPayer
{
    public enum SyncType
    {
        Initial, ActivationData, UserData, AadeInfo, SonicLedgers, Debts, Ebills, UpdateBills,
        Payroll, RegisterPayroll, Employees, TP_SYNC_TA_PAYROLL, TaxDocuments, secondTime
    }
}

namespace Common.Shared.AccServices.Enums.Taxpayer
{
    public enum TaxpayerType { NaturalPerson, SoleProprietor, LegalEntity }

    /// <summary>ACC, the TaxisNet login a taxpayer activates with, is the first member (the default): the account page
    /// neither offers it when adding credentials nor deletes it.</summary>
    public enum EServiceType { ACC, None, EFKA, Ika }
}
