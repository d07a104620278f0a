// Stand-in for the Common.Shared.AccServices enums of debts, suppliers, documents, tenants and notifications.
namespace Common.Shared.AccServices.Enums.Debt
{
    public enum DebtType
    {
        AadeCurrent, AadeDebt, AadeOnRegulation, TaxationDebt, FinesDebt, VatRod, ForeignLegalFault,
        OperatorSupplyRemaining, OperatorSupplyRod, Keao, KeaoCurrent, KeaoDebts, KeaoOnRegulation,
        EfkaBasic, EfkaMainPension, EfkaAdditional, EfkaSocialFundAmount, EfkaMainDebts, EfkaCurrentDebts,
        EfkaMainOnRegulation, EfkaSupplementaryDebts, EfkaSupplementaryOnRegulation,
        InsuranceCurrent, InsuranceOnRegulation, ProfOfficeCurrent, ProfOfficeOnRegulation, NotaryOnRegulation
    }
}

namespace Common.Shared.AccServices.Enums.Supplier
{
    public enum SupplierCompany { DEI, Heron, Protergia, WattVolt, Nova, Zenith, Cosmote, Vodafone, Eyath }
}

namespace Common.Shared.AccServices.Enums.Document
{
    public enum TaxDocumentType
    {
        FormularioSimplificado, E1, E3, E9, ENFIA, F2, APD, MYF, Inventory,
        [System.ComponentModel.DataAnnotations.Display(Name = "Tax clearance")] TaxClearance,
        [System.ComponentModel.DataAnnotations.Display(Name = "Payment receipt")] PaymentReceipt
    }

    public enum DocumentTypeCategory { Tax, Income, Balance, Summary, Report, Petty, ReceiptOrInvoice }
}

namespace Common.Shared.AccServices.Enums.Tenant
{
    public enum TenantType { Business, Accountant, Physical }
}

namespace Common.Shared.AccServices.Enums.Notification
{
    public enum NotificationKind { Activity, Update, DashboardNotification }

    public enum NotificationType { Reminder, KnowledgebaseArticleCreated, InvoiceDue, InvoiceCreated, Personal, PersonalTicket, DatabaseQuery }

    public enum NotificationSeverity { NewFunction, Improvement, BugFix }
}
