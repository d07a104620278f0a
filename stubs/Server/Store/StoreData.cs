// Stand-in for what the backend's database and the outside services (offices, suppliers, the payment service) hold:
// the shape of the data file. One flat list per kind of record, linked by ids, grouped by area below. Rows that belong
// to a taxpayer carry its TaxpayerId. The lists hold facts (amounts, dates, statuses as the source reports them), not
// answers: endpoints filter, search, sort, page, sum and group them. Where the project has no enum or DTO for a value
// yet, the row keeps a plain string or number (the comment names the values used).
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.Document;
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.AccServices.Enums.Tenant;
using Common.Shared.Scrapers.Enums;
using Common.Shared.Scrapers.Enums.Ergani;
using Common.Shared.Scrapers.Enums.Keao;
using Common.Shared.Scrapers.Enums.Statements;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.EBills;

namespace QuateNor.Server.Store;

public class StoreData
{
    // ---- Tenants, taxpayers and the app shell ----
    public List<Tenant> Tenants { get; set; } = [];
    public List<Taxpayer> Taxpayers { get; set; } = [];
    /// <summary>One row per taxpayer and SyncType: the last run of that sync. The loader adds the rows the file lacks.</summary>
    public List<DataSyncLog> DataSyncLogs { get; set; } = [];
    /// <summary>Activity, Update and DashboardNotification items, per taxpayer.</summary>
    public List<Notification> Notifications { get; set; } = [];

    // ---- Account: credentials, what the offices hold, activation, profile extras, stored files ----
    /// <summary>Credentials of the e-services (ACC, EFKA, Ika) saved in QuateNor; a sync reads with them.</summary>
    public List<ServiceCredential> Credentials { get; set; } = [];
    /// <summary>What the offices accept as a login, per TIN: typed credentials are checked against these.</summary>
    public List<OfficeLogin> OfficeLogins { get; set; } = [];
    /// <summary>The official e-mail and phone AADE holds per TIN (activation sends its codes there).</summary>
    public List<OfficialContact> OfficialContacts { get; set; } = [];
    /// <summary>The TINs a taxpayer of a Physical tenant may pick on the activation page.</summary>
    public List<ActivationTin> ActivationTins { get; set; } = [];
    /// <summary>Business activities (KAD codes) registered at AADE.</summary>
    public List<BusinessActivityRecord> BusinessActivities { get; set; } = [];
    /// <summary>Document storage quota per taxpayer (account/StorageInfo).</summary>
    public List<StorageQuota> StorageQuotas { get; set; } = [];
    /// <summary>Alert e-mail and which alerts go by e-mail / SMS, one row per taxpayer.</summary>
    public List<AlertSetting> AlertSettings { get; set; } = [];
    /// <summary>Stored files (tiny PDFs): the account documents and the files behind the FileIds of bills, receipts and tax documents.</summary>
    public List<StoredFile> Files { get; set; } = [];

    // ---- Debts to the tax office (AADE) and the insurance offices (KEAO, EFKA) ----
    public List<Debt> Debts { get; set; } = [];
    /// <summary>Every debt has at least one installment: a debt paid at once has one, a regulated debt one per month.</summary>
    public List<DebtInstallment> DebtInstallments { get; set; } = [];

    // ---- E-bills: suppliers, the logins and supplies they hold, the contracts added, the bills ----
    /// <summary>The suppliers' catalogue, for everybody: one row per company and category it serves.</summary>
    public List<Supplier> Suppliers { get; set; } = [];
    /// <summary>The taxpayer's login at each supplier (what the supplier accepts).</summary>
    public List<SupplierCredential> SupplierCredentials { get; set; } = [];
    /// <summary>The supplies (meters, lines) each supplier holds under the taxpayer's login, added to QuateNor or not.</summary>
    public List<SupplierSupply> SupplierSupplies { get; set; } = [];
    /// <summary>The supplier contracts added to QuateNor, one per supply; the e-bills pages show these.</summary>
    public List<SupplierContract> SupplierContracts { get; set; } = [];
    /// <summary>Bills per supply as the supplier holds them; those of added supplies are the taxpayer's e-bills.</summary>
    public List<SupplierBill> SupplierBills { get; set; } = [];

    // ---- EpsilonPay: credentials, the service's users, bank accounts, payable organisations, commission, payments ----
    /// <summary>EpsilonPay credentials saved in QuateNor (account tab "EpsilonPay").</summary>
    public List<EpsilonPayCredential> EpsilonPayCredentials { get; set; } = [];
    /// <summary>The payment service's own users: what it accepts as credentials, and the module and login state.</summary>
    public List<EpsilonPayUser> EpsilonPayUsers { get; set; } = [];
    public List<BankAccount> BankAccounts { get; set; } = [];
    /// <summary>Who can be paid, for everybody: found by RF creditor code or by name, with the extra fields it asks for.</summary>
    public List<PaymentOrganisation> PaymentOrganisations { get; set; } = [];
    /// <summary>The one commission rule of every payment.</summary>
    public EpsilonPayCommission EpsilonPayCommission { get; set; } = new();
    /// <summary>Payments made; each pays one debt installment or one bill, and is its own receipt.</summary>
    public List<EpsilonPayPayment> EpsilonPayPayments { get; set; } = [];

    // ---- Payroll ----
    public List<Branch> Branches { get; set; } = [];
    public List<Employee> Employees { get; set; } = [];
    /// <summary>Pay periods submitted (months and the bonus periods), per taxpayer.</summary>
    public List<PayrollPeriod> PayrollPeriods { get; set; } = [];
    /// <summary>Pay receipts, one per employee and period worked.</summary>
    public List<PayrollReceipt> PayrollReceipts { get; set; } = [];

    // ---- Tax-forms library (the dashboard's accountant timeline reads it and the pay periods) ----
    public List<TaxDocument> TaxDocuments { get; set; } = [];

    public Taxpayer Taxpayer(Guid id) => Taxpayers.First(t => t.Id == id);

    public Tenant TenantOf(Taxpayer taxpayer) => Tenants.First(t => t.Id == taxpayer.TenantId);

    /// <summary>The taxpayer's row for this SyncType, added (never run) when missing.</summary>
    public DataSyncLog SyncLog(Guid taxpayerId, SyncType type)
    {
        var row = DataSyncLogs.FirstOrDefault(l => l.TaxpayerId == taxpayerId && l.SyncType == type);
        if (row is null)
        {
            // Never run: nothing is pending, and no end date, so the client shows "never".
            row = new DataSyncLog { Id = Guid.NewGuid(), TaxpayerId = taxpayerId, SyncType = type, IsCompleted = true };
            DataSyncLogs.Add(row);
        }
        return row;
    }
}

// ==== Tenants, taxpayers and the app shell ====

public class Tenant
{
    public Guid Id { get; set; }
    /// <summary>The id of the subscribed app (the App Guid claim).</summary>
    public Guid AppId { get; set; }
    public string Title { get; set; } = "";
    public string TIN { get; set; } = "";
    public TenantType TenantType { get; set; }
}

public class Taxpayer
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string TIN { get; set; } = "";
    /// <summary>Shown in the sidebar and as the user of the sync log rows.</summary>
    public string Name { get; set; } = "";
    /// <summary>The sign-in name, an e-mail address.</summary>
    public string Username { get; set; } = "";
    public bool Activated { get; set; }
    public bool Initialized { get; set; }
    public DateTime? ExpirationDate { get; set; }
    /// <summary>The web analytics id, or null for none.</summary>
    public string? TrackId { get; set; }
    public string? Nickname { get; set; }
    public string? Avatar { get; set; }
    public string? AvatarSmall { get; set; }
    /// <summary>Sidebar title, e.g. the role in the business.</summary>
    public string Title { get; set; } = "";
    public string SubscriptionName { get; set; } = "";
    public UserInfoDto UserInfo { get; set; } = new();
}

public class Notification
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public NotificationKind Kind { get; set; }
    public NotificationType Type { get; set; }
    public NotificationSeverity Severity { get; set; }
    public string Title { get; set; } = "";
    public string Descr { get; set; } = "";
    public string URL { get; set; } = "";
    public DateTimeOffset CreatedDate { get; set; }
    public bool IsRead { get; set; }
}

// ==== Account ====

/// <summary>Credentials of an e-service saved in QuateNor. ACC is the TaxisNet (AADE) login saved at activation (the
/// credentials dialog does not offer it in "add").</summary>
public class ServiceCredential
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public EServiceType Source { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

/// <summary>A login an office accepts for a TIN (the office's side, keyed by TIN since activation may change the
/// taxpayer's TIN). ACC is the TaxisNet (AADE) login that activation by credentials and the Eyath supplier check;
/// EFKA and Ika are the e-services of those names.</summary>
public class OfficeLogin
{
    public Guid Id { get; set; }
    public string TIN { get; set; } = "";
    public EServiceType Source { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

/// <summary>The official contact AADE holds for a TIN (OfficialContactInfo); null means none on record. With
/// neither, activation can go only by TaxisNet credentials.</summary>
public class OfficialContact
{
    public Guid Id { get; set; }
    public string TIN { get; set; } = "";
    public string? Email { get; set; }
    public string? Phone { get; set; }
}

/// <summary>A TIN a taxpayer of a Physical tenant may activate with (activation/UpdateTaxpayerTIN accepts these).</summary>
public class ActivationTin
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string TIN { get; set; } = "";
    public string Name { get; set; } = "";
}

/// <summary>A business activity as AADE lists it: the fields of the client's BusinessActivity (KAD code, description,
/// kind "Main" / "Secondary", start, end or null while active).</summary>
public class BusinessActivityRecord
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string Kwdikos { get; set; } = "";
    public string Drasthriothta { get; set; } = "";
    public string EidosText { get; set; } = "";
    public DateTime? HmEnarxhs { get; set; }
    public DateTime? HmDiakophs { get; set; }
}

/// <summary>Document storage of the subscription, in bytes; Available = Total - Used.</summary>
public class StorageQuota
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string SubscriptionId { get; set; } = "";
    public long Total { get; set; }
    public long Used { get; set; }
    public DateTime? EndDate { get; set; }
}

/// <summary>The alert settings (TaxpayerAlertDto): the alert e-mail and phone, and per alert whether it goes by
/// e-mail and / or SMS (both: AlertType Both, neither: None).</summary>
public class AlertSetting
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string Email { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public AlertChannels DocumentSubmited { get; set; } = new();
    public AlertChannels NewDebt { get; set; } = new();
    public AlertChannels ExpDueDateDebt { get; set; } = new();
    public AlertChannels NewEbill { get; set; } = new();
    public AlertChannels ExpDueDateEbill { get; set; } = new();
    public AlertChannels UploadedPayRollPaymentRcpts { get; set; } = new();
    public AlertChannels UploadedPayRollPeriods { get; set; } = new();
}

public class AlertChannels
{
    public bool Email { get; set; }
    public bool Sms { get; set; }
}

/// <summary>A stored file, its bytes as base64. Kind: "NaturalPerson" and "CompanyDetails" (account/NaturalPersonFile,
/// account/CompanyDetailsFile), "Bill", "PayrollReceipt", "TaxDocument". A sample file of a kind stands for every
/// record of that kind and taxpayer that has a FileId: the download endpoints take the record's id, so they can name
/// the download after the record.</summary>
public class StoredFile
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string Kind { get; set; } = "";
    public string FileName { get; set; } = "";
    public string ContentType { get; set; } = "application/pdf";
    public string ContentBase64 { get; set; } = "";
}

// ==== Debts ====

/// <summary>A debt as its office reports it. Office: AADE, KEAO or EFKA. Status is the office's RegulatedStatus of the
/// whole debt. Balance is not stored: it is the sum of the installments' Amount - PaidAmount, and the percentage paid
/// follows from InitialAmount. PaymentCode: an RF code (AADE), a 20-30 digit code (KEAO), or three groups of digits
/// separated by spaces (EFKA). CertificationDate: when the office certified the debt (KEAO shows it as the due date).</summary>
public class Debt
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public DebtMainCategory Office { get; set; }
    public DebtType Type { get; set; }
    public DebtCategory Category { get; set; }
    public string Description { get; set; } = "";
    public int Year { get; set; }
    public string PaymentCode { get; set; } = "";
    public DateTimeOffset? CertificationDate { get; set; }
    public RegulatedStatus Status { get; set; }
    /// <summary>True when the debt is under a regulation (a settlement paid in monthly installments).</summary>
    public bool OnRegulation { get; set; }
    public decimal InitialAmount { get; set; }
}

/// <summary>One installment of a debt. Status is as the office reports it (Paid, Pending, PendingExpiring, Overdue,
/// Keao, OnSettlement, Zero, PaidByEpsilonPay); MarkedPaidByUser is the user's own "mark as paid", kept apart so
/// "mark as unpaid" gives the office's status back (shown as PaidByUser while set). Balance = Amount - PaidAmount;
/// the part paid through EpsilonPay is the sum of the EpsilonPayPayments that name this installment.</summary>
public class DebtInstallment
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public Guid DebtId { get; set; }
    public int InstallmentNum { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal PaidAmount { get; set; }
    public DebtInstallmentStatus Status { get; set; }
    public bool MarkedPaidByUser { get; set; }
    public bool HasSubsidy { get; set; }
}

// ==== E-bills ====

/// <summary>A supplier company and one category it serves (SupplierDto). Inactive companies are shown disabled in the
/// add-supplier wizard; NeedsOtp: bills are downloaded only after an OTP check (Vodafone). Phone and Email are its
/// customer service.</summary>
public class Supplier
{
    public Guid Id { get; set; }
    public SupplierCompany Company { get; set; }
    public ContractType Category { get; set; }
    public string Name { get; set; } = "";
    public string SupplierUrl { get; set; } = "";
    public bool IsActive { get; set; }
    public bool NeedsOtp { get; set; }
    public string Phone { get; set; } = "";
    public string Email { get; set; } = "";
}

/// <summary>The taxpayer's login at a supplier, as the supplier accepts it: the wizard's typed credentials are checked
/// against it (eBills/contracts). Eyath logs in with TaxisNet, so its login is the taxpayer's ACC login
/// (ebills/get-eyath-credentials prefills it). OtpVerifiedAt: when the supplier's OTP was last passed (null: never).</summary>
public class SupplierCredential
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public SupplierCompany Company { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public DateTimeOffset? OtpVerifiedAt { get; set; }
}

/// <summary>A supply (meter, line) a supplier holds under the taxpayer's login: what eBills/contracts lists
/// (ContractInfoDto; ExistsInDatabase when a SupplierContract names it).</summary>
public class SupplierSupply
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public SupplierCompany Company { get; set; }
    public ContractType Category { get; set; }
    public string SupplyNumber { get; set; } = "";
    public string ClientCode { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string Address { get; set; } = "";
    public string? Mobile { get; set; }
}

/// <summary>A supply added to QuateNor: the supply's details copied when added, and the user's friendly name.</summary>
public class SupplierContract
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public Guid SupplyId { get; set; }
    public SupplierCompany Company { get; set; }
    public ContractType Category { get; set; }
    public string SupplyNumber { get; set; } = "";
    public string ClientCode { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string Address { get; set; } = "";
    public string? FriendlyName { get; set; }
    public DateTimeOffset AddedDate { get; set; }
}

/// <summary>A bill of a supply. BillType (Zenith's BillType has no members yet): "Regular", "Estimated" (on account),
/// "Settlement" (clearing). Status as the supplier reports it; PaidAmount is what was paid of Amount (the EpsilonPay part
/// is the sum of the EpsilonPayPayments that name this bill). FileId: the bill's file, null when the supplier gave
/// none.</summary>
public class SupplierBill
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public Guid SupplyId { get; set; }
    public string BillType { get; set; } = "Regular";
    public DateTimeOffset IssueDate { get; set; }
    public DateTimeOffset DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal PaidAmount { get; set; }
    public BillStatus Status { get; set; }
    public string PaymentCode { get; set; } = "";
    public Guid? FileId { get; set; }
}

// ==== EpsilonPay ====

/// <summary>EpsilonPay credentials saved in QuateNor (EpsilonPayCredentialsDto).</summary>
public class EpsilonPayCredential
{
    public Guid TaxpayerId { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string SubscriptionKey { get; set; } = "";
}

/// <summary>A user of the payment service: the credentials it accepts, whether the payment module is enabled for it
/// and whether it is logged in at its bank; the OTP of a payment goes to Phone.</summary>
public class EpsilonPayUser
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string SubscriptionKey { get; set; } = "";
    public bool ModuleEnabled { get; set; }
    public bool LoggedIn { get; set; }
    public string Phone { get; set; } = "";
}

/// <summary>A bank account the payment service can pay from (UserBankAccountResponseDto). A payment needs
/// amount + commission below AvailableBalance and debits both balances.</summary>
public class BankAccount
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string Iban { get; set; } = "";
    public string BankName { get; set; } = "";
    public string? Alias { get; set; }
    public string Description { get; set; } = "";
    public string Currency { get; set; } = "EUR";
    public decimal AccountBalance { get; set; }
    public decimal AvailableBalance { get; set; }
}

/// <summary>An organisation the payment service pays. Found by RF code when RfCreditorCode is set: an RF code
/// "RFkk" + reference (spaces removed) belongs to it when the reference starts with RfCreditorCode; otherwise by
/// Name (the client searches the exact names, e.g. "Κ.Ε.Α.Ο."). Category: "Debt" or "Bill" (PaymentCategoryType).
/// Company: the supplier it collects for, if any.</summary>
public class PaymentOrganisation
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Category { get; set; } = "";
    public string? RfCreditorCode { get; set; }
    public SupplierCompany? Company { get; set; }
    public List<ExtraInputField> InputFields { get; set; } = [];
}

/// <summary>An extra field an organisation asks for (ExtraInputFieldsResponseDto), e.g. PAYMENT_CODE, CUSTOMER_NAME.</summary>
public class ExtraInputField
{
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public int Length { get; set; }
}

/// <summary>The commission of a payment: FixedFee + Amount * Percent / 100, at most MaxFee, rounded to cents.</summary>
public class EpsilonPayCommission
{
    public decimal FixedFee { get; set; }
    public decimal Percent { get; set; }
    public decimal MaxFee { get; set; }
}

/// <summary>A payment made through EpsilonPay; its fields are the receipt (EPaymentGridDto, EPaymentReceiptDto).
/// Category: "Debt" (DebtInstallmentId set) or "Bill" (SupplierBillId set). PaymentRef: the RF or payment code paid.
/// Status: "Completed".</summary>
public class EpsilonPayPayment
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string InstructionId { get; set; } = "";
    public DateTimeOffset TransactionDate { get; set; }
    public string Category { get; set; } = "";
    public string OrganisationId { get; set; } = "";
    public string Description { get; set; } = "";
    public string PaymentRef { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public Guid BankAccountId { get; set; }
    public string DebtorIban { get; set; } = "";
    public decimal Amount { get; set; }
    public decimal Commission { get; set; }
    public string ClearanceRef { get; set; } = "";
    public Guid? DebtInstallmentId { get; set; }
    public Guid? SupplierBillId { get; set; }
    public string Status { get; set; } = "Completed";
}

// ==== Payroll ====

/// <summary>A branch of the business; Number 0 is the headquarters.</summary>
public class Branch
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public int Number { get; set; }
    public string Name { get; set; } = "";
    public string Address { get; set; } = "";
}

/// <summary>An employee as Ergani lists them (EmployeeDto). Status is not stored: active while FireDate is null or
/// later than today. The Ergani enums with no members yet are plain strings: MaritalStatus ("Single", "Married"),
/// Characterization ("Employee", "Worker"), ResponsiblePosition, WorkRelationship ("FullTime", "PartTime"),
/// WorkType ("Permanent", "Seasonal"), WeekDays ("MonToFri", "MonToSat"), SpecialCase. IsEmailOfficial: the e-mail
/// came from Ergani (true) or was typed by the user (false).</summary>
public class Employee
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public string FullName { get; set; } = "";
    public string Tin { get; set; } = "";
    public string AMKA { get; set; } = "";
    public DateTimeOffset? DateOfBirth { get; set; }
    public int BranchNumber { get; set; }
    public Gender Gender { get; set; }
    public string? IdentityType { get; set; }
    public string? IdentityNumber { get; set; }
    public string? IssuingAuthority { get; set; }
    public DateTimeOffset? IssueDateIdentity { get; set; }
    public DateTimeOffset? ExpirationIdentityDate { get; set; }
    public string? FathersLastName { get; set; }
    public string? FathersFirstName { get; set; }
    public string? MothersLastName { get; set; }
    public string? MothersFirstName { get; set; }
    public string? PlaceOfBirth { get; set; }
    public string? MaritalStatus { get; set; }
    public int NumberOfChildren { get; set; }
    public string? Nationality { get; set; }
    public string? Address { get; set; }
    public string? ZipCode { get; set; }
    public string? Kallikratis { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public bool IsEmailOfficial { get; set; }
    public string? TaxOffice { get; set; }
    public string? MainInsuranceOrganization { get; set; }
    public string? AMA { get; set; }
    public string? EducationLevel { get; set; }
    public string? Specialty { get; set; }
    public string? Characterization { get; set; }
    public string? ResponsiblePosition { get; set; }
    public string? WorkRelationship { get; set; }
    public string? WorkType { get; set; }
    public string? WorkHours { get; set; }
    public string? BreakHours { get; set; }
    public DateTimeOffset? HireDate { get; set; }
    public DateTimeOffset? FireDate { get; set; }
    public double? WeekHours { get; set; }
    public double? WeekFullTimeHours { get; set; }
    public string? WeekDays { get; set; }
    public double? BreakMinutes { get; set; }
    public bool? HasBreakWithinWorkTime { get; set; }
    public string? Step { get; set; }
    public int? ExperienceYears { get; set; }
    public string? SpecialCase { get; set; }
    public string? OAEDProgramm { get; set; }
    public DateTimeOffset? OAEDAnnouncementDate { get; set; }
    public bool? HasDigitalWorkTime { get; set; }
    public bool? HasDigitalWorkCard { get; set; }
    public int? FlexibleAttendance { get; set; }
    public DateTimeOffset? DigitalLastUpdate { get; set; }
}

/// <summary>A pay period: HrmPeriodId 1-12 for the months, 13 Christmas bonus, 14 Easter bonus, 15 holiday allowance;
/// HrmPeriodText its name; HrmPeriodDate the day it refers to; SubmissionDate when it was submitted (the dashboard
/// timeline orders by it).</summary>
public class PayrollPeriod
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public int Year { get; set; }
    public int HrmPeriodId { get; set; }
    public string HrmPeriodText { get; set; } = "";
    public DateTimeOffset HrmPeriodDate { get; set; }
    public DateTimeOffset? SubmissionDate { get; set; }
}

/// <summary>A pay receipt of an employee for a period. TotalEarnings is the gross pay (Benefits included);
/// InsuranceContributions the employee's share, EmployerContributions the employer's; FmyContributions the income tax
/// withheld. Net pay = TotalEarnings - InsuranceContributions - FmyContributions - OtherDeductions
/// = InAdvancePayment + BalancePayment. A period's totals (TaxpayerPayrollTableDto) are sums over its receipts; its
/// total cost is TotalEarnings + EmployerContributions. FileId null: the receipt's file is not uploaded yet.</summary>
public class PayrollReceipt
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public Guid EmployeeId { get; set; }
    public Guid PayrollPeriodId { get; set; }
    public int InsuranceDays { get; set; }
    public decimal SalaryAgreed { get; set; }
    public decimal TotalEarnings { get; set; }
    public decimal InsuranceContributions { get; set; }
    public decimal EmployerContributions { get; set; }
    public decimal FmyContributions { get; set; }
    public decimal OtherDeductions { get; set; }
    public decimal Benefits { get; set; }
    public decimal InAdvancePayment { get; set; }
    public decimal BalancePayment { get; set; }
    public DateTimeOffset UpdateDate { get; set; }
    public Guid? FileId { get; set; }
}

// ==== Tax-forms library ====

/// <summary>A document of the tax-forms library (TaxDocumentsListDto, TaxDocumentDto). Year: the year it concerns.
/// PeriodType Month (Period 1-12), Trimester (Period 101-104) or Year (Period 0). The enums with no members yet are
/// plain strings: Type (TaxDocumentType: "E1" income tax return, "E3" business statement, "E9" property statement,
/// "ENFIA" property tax notice, "F2" VAT return, "APD" insurance statement, "MYF" client and supplier lists,
/// "TaxClearance", "FormularioSimplificado" whose Description is shown), Kind (PeriodKindEnum: "Initial", "Amending"),
/// DetailType (PeriodTypeEnum: null or "Late"), Status (StatementPeriodDetailStatusEnum: "Submitted", "Cleared",
/// "Issued"). ChargeStatus picks the payment notice: TotalPayment (TotalAmount, InstallmentAmount,
/// FirstInstallmentDate, PaymentCode), NoPayment, PartialPayment (DiscountAmount, RefundAmount), Install (APD figures,
/// PaymentCode); null: no notice. SubmissionNumber "0": none.</summary>
public class TaxDocument
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public int Year { get; set; }
    public DocumentTypeCategory Category { get; set; }
    public string Type { get; set; } = "";
    public string ShortDescription { get; set; } = "";
    public string Description { get; set; } = "";
    public StatementTaxPeriodType PeriodType { get; set; }
    public int Period { get; set; }
    public string Kind { get; set; } = "Initial";
    public string? DetailType { get; set; }
    public string? Status { get; set; }
    public DateTimeOffset SubmissionDate { get; set; }
    public string SubmissionNumber { get; set; } = "0";
    public string? Spouse { get; set; }
    public StatementPeriodDetailXPMEnum? ChargeStatus { get; set; }
    public int? APDInsuranceDays { get; set; }
    public decimal? APDEarnings { get; set; }
    public decimal? APDTotalContributions { get; set; }
    public string? PaymentCode { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal InstallmentAmount { get; set; }
    public DateTimeOffset? FirstInstallmentDate { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal RefundAmount { get; set; }
    public Guid? FileId { get; set; }
}
