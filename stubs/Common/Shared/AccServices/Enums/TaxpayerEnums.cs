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

    public enum EServiceType { None, ACC, EFKA, Ika }
}
