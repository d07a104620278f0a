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
    /// <summary>The description is the stem of the supplier's logo file (media/providers/{theme}/{stem}_logo.png).</summary>
    public enum SupplierCompany
    {
        [System.ComponentModel.Description("deh")] DEI, [System.ComponentModel.Description("heron")] Heron,
        [System.ComponentModel.Description("protergia")] Protergia, [System.ComponentModel.Description("wattvolt")] WattVolt,
        [System.ComponentModel.Description("nova")] Nova, [System.ComponentModel.Description("zenith")] Zenith,
        [System.ComponentModel.Description("cosmote")] Cosmote, [System.ComponentModel.Description("vodafone")] Vodafone,
        [System.ComponentModel.Description("eyath")] Eyath
    }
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
