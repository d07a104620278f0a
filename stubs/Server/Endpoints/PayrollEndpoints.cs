// Stand-in for the backend's payroll endpoints: the branches, the employees as Ergani lists them with their pay receipts,
// the pay periods with the totals of their receipts, a receipt's file (a URL of the document storage), the e-mail the user
// types for an employee, and a receipt sent by e-mail (to the outbox; the result goes back over the hub).
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Security.Claims;
using System.Text.RegularExpressions;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.DataTransferObjects.Taxpayer;
using Common.Shared.Scrapers.Enums.Ergani;
using Microsoft.Extensions.Options;
using QuateNor.Server.Hubs;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Payroll;

namespace QuateNor.Server.Endpoints;

public static class PayrollEndpoints
{
    /// <summary>The product's e-mail pattern (RegexType.Email's description), whole.</summary>
    private static readonly Regex Email = new($"^(?:{typeof(RegexType).GetField(nameof(RegexType.Email))!.GetCustomAttribute<DescriptionAttribute>()!.Description})$");

    public static void MapPayrollEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // Branch number → name, for the employee list's branch filter.
        api.MapGet("/payroll/branch-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            d.Branches.Where(b => b.TaxpayerId == TaxpayerOf(user)).OrderBy(b => b.Number).ToDictionary(b => b.Number, b => b.Name)));

        // The employee list: filters "status" and "branchNumber" (keys joined by "|"), search in name, TIN and speciality.
        api.MapPost("/payroll/employees", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var all = Employees(d, TaxpayerOf(user)).Select(e => new EmployeeListDto
            {
                Id = e.Id, FullName = e.FullName, Tin = e.Tin, DateOfBirth = e.DateOfBirth, BranchNumber = e.BranchNumber,
                Speciality = e.Specialty, Status = StatusOf(e), HireDate = e.HireDate, FireDate = e.FireDate,
            }).ToList();
            var filters = Filters(post);
            var rows = all.Where(e => Allows(filters, "status", (int)e.Status) && Allows(filters, "branchNumber", e.BranchNumber)
                && Matches(post.Search, e.FullName, e.Tin, e.Speciality));
            return DataTables.Page(post, all.Count, rows, e => e.FullName);
        }));

        // The employee view's contact list: whole employees with their receipts; filter "status", search in name and TIN.
        api.MapPost("/payroll/getEmployees", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var all = Employees(d, TaxpayerOf(user)).ToList();
            var filters = Filters(post);
            var rows = all.Where(e => Allows(filters, "status", (int)StatusOf(e)) && Matches(post.Search, e.FullName, e.Tin))
                .Select(e => ToDto(d, e));
            return DataTables.Page(post, all.Count, rows, e => e.FullName);
        }));

        // A receipt's file: the URL it is served at, at once (the file is in storage already); "" when the receipt has none.
        api.MapGet("/payroll/GetDownloadUrl", (Guid documentId, ClaimsPrincipal user, DataStore store, DocumentStore documents) =>
        {
            var taxpayerId = TaxpayerOf(user);
            var file = store.Read(d => d.PayrollReceipts.FirstOrDefault(r => r.Id == documentId && r.TaxpayerId == taxpayerId) is { } receipt
                ? (Found: true, File: receipt.FileId is null ? null : ReceiptFile(d, documentId)) : default);
            if (!file.Found)
                return Results.NotFound("The payment receipt was not found.");
            return DocumentStore.Answer(file.File is null ? string.Empty : documents.Save(taxpayerId, file.File));
        });

        // The e-mail the user types for an employee (keyed by TIN); an empty one removes it.
        api.MapPut("/payroll/email", (ClaimsPrincipal user, DataStore store, EmailInput input) =>
        {
            var email = input.Email?.Trim() ?? string.Empty;
            if (email.Length > 0 && !Email.IsMatch(email))
                return Results.BadRequest($"Not a valid e-mail address: {email}");
            var taxpayerId = TaxpayerOf(user);
            var saved = store.Write(d =>
            {
                var employee = d.Employees.FirstOrDefault(e => e.TaxpayerId == taxpayerId && e.Tin == input.Afm);
                if (employee is null)
                    return false;
                employee.Email = email.Length > 0 ? email : null;
                employee.IsEmailOfficial = false;
                return true;
            });
            return saved ? Results.Ok() : Results.NotFound($"No employee with TIN {input.Afm}.");
        });

        // Sends a receipt's file to the recipients through the outbox, in the background; the result (null: sent) goes
        // to the tenant over the hub's SendPayrollDocumentEmailCompleted.
        api.MapPost("/payroll/SendEmail", (ClaimsPrincipal user, DataStore store, Outbox outbox, TenantEvents events,
            IOptions<DocumentOptions> options, ILoggerFactory loggers, PayrollEmailReceiptDto request) =>
        {
            var recipients = request.EmailRecipients?.Select(r => r.Trim()).Where(r => r.Length > 0).Distinct().ToArray() ?? [];
            if (recipients.Length == 0 || string.IsNullOrWhiteSpace(request.EmailSubject) || request.SelectedDocumentId is null)
                return Results.BadRequest("Recipients, subject and document are required.");
            var taxpayerId = TaxpayerOf(user);
            var tenantId = store.Read(d => d.Taxpayer(taxpayerId).TenantId);
            _ = Task.Run(async () =>
            {
                string? error = null;
                try
                {
                    await Task.Delay(options.Value.DelayMs);
                    error = recipients.FirstOrDefault(r => !Email.IsMatch(r)) is { } invalid ? $"Not a valid e-mail address: {invalid}" : null;
                    if (error is null)
                    {
                        var (file, text) = store.Read(d =>
                        {
                            var file = ReceiptFile(d, request.SelectedDocumentId.Value, taxpayerId);
                            var receipt = d.PayrollReceipts.First(r => r.Id == request.SelectedDocumentId);
                            var employee = d.Employees.First(e => e.Id == receipt.EmployeeId);
                            var period = d.PayrollPeriods.First(p => p.Id == receipt.PayrollPeriodId);
                            return (file, $"{employee.FullName}, {period.HrmPeriodText} {period.Year}");
                        });
                        foreach (var to in recipients)
                            outbox.Send(OutboxChannel.Email, to, $"{request.EmailSubject}: {text}, attached {file.FileName}");
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                if (error is not null)
                    loggers.CreateLogger(typeof(PayrollEndpoints)).LogWarning("Payroll receipt {Id} not sent: {Error}", request.SelectedDocumentId, error);
                await events.SendPayrollDocumentEmailCompleted(tenantId, error);
            });
            return Results.Ok();
        });

        // Year → year, newest first, for the pay periods' year filter.
        api.MapGet("/payroll/year-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            d.PayrollPeriods.Where(p => p.TaxpayerId == TaxpayerOf(user)).Select(p => p.Year).Distinct().OrderDescending()
                .ToDictionary(y => y, y => y.ToString(CultureInfo.InvariantCulture))));

        // Period id → name (months 1-12, then the bonus periods), for the pay periods' period filter.
        api.MapGet("/payroll/hrmPeriod-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            d.PayrollPeriods.Where(p => p.TaxpayerId == TaxpayerOf(user)).GroupBy(p => p.HrmPeriodId).OrderBy(g => g.Key)
                .ToDictionary(g => g.Key, g => g.First().HrmPeriodText)));

        // The pay periods, newest first, with the sums of their receipts; filters "year" and "hrmPeriodId".
        api.MapPost("/payroll/payrollperiods", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var taxpayerId = TaxpayerOf(user);
            var periods = d.PayrollPeriods.Where(p => p.TaxpayerId == taxpayerId).OrderByDescending(p => p.Year).ThenByDescending(p => p.HrmPeriodDate).ToList();
            var filters = Filters(post);
            var rows = periods.Where(p => Allows(filters, "year", p.Year) && Allows(filters, "hrmPeriodId", p.HrmPeriodId)).Select(p =>
            {
                var receipts = d.PayrollReceipts.Where(r => r.PayrollPeriodId == p.Id).ToList();
                return new TaxpayerPayrollTableDto
                {
                    Id = p.Id, Year = p.Year, HrmPeriodId = p.HrmPeriodId, HrmPeriodText = p.HrmPeriodText,
                    GrossSalary = receipts.Sum(r => r.TotalEarnings),
                    TotalContributions = receipts.Sum(r => r.InsuranceContributions + r.EmployerContributions),
                    FmyContributions = receipts.Sum(r => r.FmyContributions),
                    OtherDeductions = receipts.Sum(r => r.OtherDeductions),
                    Benefits = receipts.Sum(r => r.Benefits),
                    InAdvancePayment = receipts.Sum(r => r.InAdvancePayment),
                    PayableAmount = receipts.Sum(r => r.BalancePayment),
                    TotalCost = receipts.Sum(r => r.TotalEarnings + r.EmployerContributions),
                };
            });
            return DataTables.Page(post, periods.Count, rows);
        }));
    }

    private static Guid TaxpayerOf(ClaimsPrincipal user) => user.Claims.GetTaxpayerGuidId();

    private static IEnumerable<Employee> Employees(StoreData d, Guid taxpayerId) => d.Employees.Where(e => e.TaxpayerId == taxpayerId);

    /// <summary>Active while not fired, or fired with a later date.</summary>
    public static EmployeeStatus StatusOf(Employee e) => e.FireDate is null || e.FireDate > DateTimeOffset.Now ? EmployeeStatus.Active : EmployeeStatus.Inactive;

    /// <summary>The stored file of a receipt, named after the receipt; throws when the receipt has none.</summary>
    private static DocumentFile ReceiptFile(StoreData d, Guid receiptId, Guid? taxpayerId = null)
    {
        var receipt = d.PayrollReceipts.FirstOrDefault(r => r.Id == receiptId && (taxpayerId is null || r.TaxpayerId == taxpayerId))
            ?? throw new InvalidOperationException("The payment receipt was not found.");
        var file = d.Files.FirstOrDefault(f => f.Id == receipt.FileId)
            ?? throw new InvalidOperationException("The payment receipt's file has not been uploaded.");
        var employee = d.Employees.First(e => e.Id == receipt.EmployeeId);
        var period = d.PayrollPeriods.First(p => p.Id == receipt.PayrollPeriodId);
        return new DocumentFile($"pay-receipt-{employee.Tin}-{period.Year}-{period.HrmPeriodId:D2}.pdf", file.ContentType, Convert.FromBase64String(file.ContentBase64));
    }

    private static EmployeeDto ToDto(StoreData d, Employee e) => new()
    {
        Id = e.Id, FullName = e.FullName, Tin = e.Tin, AMKA = e.AMKA, DateOfBirth = e.DateOfBirth, BranchNumber = e.BranchNumber,
        Gender = e.Gender, IdentityType = e.IdentityType, IdentityNumber = e.IdentityNumber, IssuingAuthority = e.IssuingAuthority,
        IssueDateIdentity = e.IssueDateIdentity, ExpirationIdentityDate = e.ExpirationIdentityDate,
        FathersLastName = e.FathersLastName, FathersFirstName = e.FathersFirstName, MothersLastName = e.MothersLastName,
        MothersFirstName = e.MothersFirstName, Address = e.Address, ZipCode = e.ZipCode, Kallikratis = e.Kallikratis, Phone = e.Phone,
        Email = e.Email, IsEmailOfficial = e.IsEmailOfficial, PlaceOfBirth = e.PlaceOfBirth,
        MaritalStatus = Parse<ErganiMaritalStatus>(e.MaritalStatus) ?? default, NumberOfChildren = e.NumberOfChildren,
        TaxOffice = e.TaxOffice, MainInsuranceOrganization = e.MainInsuranceOrganization, Nationality = e.Nationality, AMA = e.AMA,
        EducationLevel = e.EducationLevel, Specialty = e.Specialty, Characterization = Parse<CharacterizationType>(e.Characterization),
        ResponsiblePosition = Parse<ResponsiblePositionType>(e.ResponsiblePosition), WorkHours = e.WorkHours, BreakHours = e.BreakHours,
        WorkRelationship = Parse<WorkRelationshipType>(e.WorkRelationship), WorkType = Parse<WorkType>(e.WorkType),
        HireDate = e.HireDate, FireDate = e.FireDate, WeekHours = e.WeekHours, Step = e.Step, OAEDProgramm = e.OAEDProgramm,
        WeekDays = Parse<WeekDays>(e.WeekDays), SpecialCase = Parse<SpecialCaseType>(e.SpecialCase),
        OAEDAnnouncementDate = e.OAEDAnnouncementDate, ExperienceYears = e.ExperienceYears, HasDigitalWorkTime = e.HasDigitalWorkTime,
        WeekFullTimeHours = e.WeekFullTimeHours, BreakMinutes = e.BreakMinutes, HasBreakWithinWorkTime = e.HasBreakWithinWorkTime,
        HasDigitalWorkCard = e.HasDigitalWorkCard, FlexibleAttendance = e.FlexibleAttendance, DigitalLastUpdate = e.DigitalLastUpdate,
        Status = StatusOf(e),
        Receipts = d.PayrollReceipts.Where(r => r.EmployeeId == e.Id).Join(d.PayrollPeriods, r => r.PayrollPeriodId, p => p.Id, (r, p) => new ReceiptDto
        {
            Id = r.Id, Year = p.Year, HrmPeriodText = p.HrmPeriodText, HrmPeriodDate = p.HrmPeriodDate, InsuranceDays = r.InsuranceDays,
            SalaryAgreed = r.SalaryAgreed, TotalEarnings = r.TotalEarnings, InsuranceContributions = r.InsuranceContributions,
            FmyContributions = r.FmyContributions, InAdvancePayment = r.InAdvancePayment, BalancePayment = r.BalancePayment,
            EmployeeId = r.EmployeeId, UpdateDate = r.UpdateDate, FileId = r.FileId,
        }).ToList(),
    };

    /// <summary>An Ergani value kept as text in the store, as its enum member; null when it is none of them.</summary>
    private static T? Parse<T>(string? value) where T : struct, Enum => Enum.TryParse<T>(value, out var member) && Enum.IsDefined(member) ? member : null;

    // ---- Data table posts ----

    private static Dictionary<string, string[]> Filters(DataTablePostDto post) => post.Filters
        .Where(f => !string.IsNullOrEmpty(f.Value))
        .ToDictionary(f => f.Key, f => f.Value!.Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), StringComparer.OrdinalIgnoreCase);

    /// <summary>True when the filter is not set, or one of its keys is the value.</summary>
    private static bool Allows(Dictionary<string, string[]> filters, string key, int value) =>
        !filters.TryGetValue(key, out var wanted) || wanted.Contains(value.ToString(CultureInfo.InvariantCulture));

    private static bool Matches(string? search, params string?[] fields) =>
        string.IsNullOrWhiteSpace(search) || fields.Any(f => f?.Contains(search.Trim(), StringComparison.CurrentCultureIgnoreCase) == true);
}
