// Stand-in for the backend's e-bills endpoints and the suppliers behind them: the supplier catalogue, logins checked
// against what each supplier accepts, the supplies found under a login, contracts added, the bills history read in a
// background sync, the grids, the card, the charts, the friendly name, bill downloads and the OTP some suppliers ask for.
using System.Globalization;
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.DataTransferObjects.Base;
using Common.Shared.AccServices.DataTransferObjects.Supplier;
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums;
using Metronic.Components.Models;
using Metronic.Enums;
using Metronic.Extensions;
using QuateNor.Server.Hubs;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.EBills;
using BillType = Common.Shared.Scrapers.Enums.Zenith.BillType;

namespace QuateNor.Server.Endpoints;

public static class EBillsEndpoints
{
    /// <summary>How long a passed supplier OTP lets bills be fetched from that supplier.</summary>
    private static readonly TimeSpan OtpValidity = TimeSpan.FromHours(1);

    /// <summary>The body of ebills/friendlyName.</summary>
    public record FriendlyNameRequest(Guid SupplierContractId, string? FriendlyName);

    public static void MapEBillsEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // ---- The add-supplier wizard ----

        api.MapGet("/eBills/suppliers", (DataStore store) => store.Read(d => d.Suppliers
            .GroupBy(s => (s.Company, Category: TypeOf(s.Category)))
            .Select(g => new SupplierDto { Company = g.Key.Company, Category = g.Key.Category, SupplierUrl = g.First().SupplierUrl, IsActive = g.Any(s => s.IsActive) })
            .ToList()));

        // Eyath logs in with TaxisNet: the taxpayer's ACC login saved in QuateNor.
        api.MapGet("/ebills/get-eyath-credentials", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var login = d.Credentials.FirstOrDefault(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId() && c.Source == EServiceType.ACC);
            return new EyathCredentialsDto { Username = login?.Username, Password = login?.Password };
        }));

        // The supplier checks the login and lists the supplies it holds under it.
        api.MapPost("/eBills/contracts", (ClaimsPrincipal user, DataStore store, SupplierCredentialsDto body) =>
        {
            var errors = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(body.Username))
                errors[nameof(body.Username)] = ["The username is required."];
            if (string.IsNullOrWhiteSpace(body.Password))
                errors[nameof(body.Password)] = ["The password is required."];
            if (body.Company is null)
                errors[nameof(body.Company)] = ["The supplier is required."];
            if (errors.Count > 0)
                return Results.ValidationProblem(errors);

            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            return store.Read(d =>
            {
                if (!d.Suppliers.Any(s => s.Company == body.Company && s.IsActive))
                    return Results.BadRequest($"{body.Company} does not accept new logins.");
                if (Login(d, taxpayerId, body.Company!.Value, body.Username!, body.Password!) is null)
                    return Results.BadRequest($"{body.Company} refused the username or password.");
                var supplies = d.SupplierSupplies.Where(s => s.TaxpayerId == taxpayerId && s.Company == body.Company).ToList();
                if (supplies.Count == 0)
                    return Results.NotFound($"{body.Company} holds no supplies under this login.");
                return Results.Ok(new ProviderContractDto
                {
                    Username = body.Username,
                    Password = body.Password,
                    Company = body.Company,
                    EServiceType = body.Company == SupplierCompany.Eyath ? EServiceType.ACC : EServiceType.None,
                    ContractListInfo = supplies.Select(s => new ContractInfoDto
                    {
                        ExistsInDatabase = d.SupplierContracts.Any(c => c.SupplyId == s.Id),
                        SupplyNumber = s.SupplyNumber,
                        Category = s.Category,
                        Address = s.Address,
                        ClientName = s.ClientName,
                        Mobile = s.Mobile,
                    }).ToList(),
                });
            });
        });

        // Adds the chosen supplies as contracts; the login is checked again.
        api.MapPost("/ebills/create-contracts", (ClaimsPrincipal user, DataStore store, ProviderContractDto body) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            return store.Write(d =>
            {
                if (body.Company is not { } company || Login(d, taxpayerId, company, body.Username, body.Password) is null)
                    return Results.BadRequest("The supplier refused the login.");
                var supplies = body.ContractListInfo.Select(i => d.SupplierSupplies.FirstOrDefault(s => s.TaxpayerId == taxpayerId && s.Company == company && s.SupplyNumber == i.SupplyNumber)).ToList();
                if (supplies.Count == 0 || supplies.Any(s => s is null))
                    return Results.BadRequest("Pick supplies the supplier holds under this login.");
                foreach (var supply in supplies.Where(s => !d.SupplierContracts.Any(c => c.SupplyId == s!.Id)))
                {
                    d.SupplierContracts.Add(new SupplierContract
                    {
                        Id = Guid.NewGuid(), TaxpayerId = taxpayerId, SupplyId = supply!.Id, Company = supply.Company, Category = supply.Category,
                        SupplyNumber = supply.SupplyNumber, ClientCode = supply.ClientCode, ClientName = supply.ClientName, Address = supply.Address,
                        AddedDate = DateTimeOffset.Now,
                    });
                }
                return Results.Ok();
            });
        });

        // Reads the bills history of the new contracts in an e-bills sync (hub events), notifies the tenant of the bills it
        // brought and answers when it ends.
        api.MapPost("/ebills/create-contracts-bills-history", async (ClaimsPrincipal user, DataStore store, SyncRunner runner, TenantEvents events, ProviderContractDto body) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var numbers = body.ContractListInfo.Select(i => i.SupplyNumber).ToHashSet();
            var contracts = store.Read(d => d.SupplierContracts.Where(c => c.TaxpayerId == taxpayerId && c.Company == body.Company && numbers.Contains(c.SupplyNumber)).Select(c => (c.SupplyId, c.SupplyNumber)).ToList());
            if (contracts.Count == 0)
                return Results.BadRequest("No such contracts.");
            await runner.Start(taxpayerId, new SyncStep(SyncType.Ebills, async context =>
            {
                foreach (var (supplyId, number) in contracts)
                {
                    var count = context.Store.Read(d => d.SupplierBills.Count(b => b.SupplyId == supplyId));
                    await context.Report($"{body.Company} {number}: {count} bills read.");
                }
                var supplyIds = contracts.Select(c => c.SupplyId).ToHashSet();
                var bills = context.Store.Read(d => d.SupplierBills.Where(b => supplyIds.Contains(b.SupplyId)).ToList());
                if (bills.Count == 0)
                    return;
                var notification = new Notification
                {
                    Id = Guid.NewGuid(), TaxpayerId = taxpayerId, Kind = NotificationKind.Activity, Type = NotificationType.InvoiceCreated,
                    Severity = NotificationSeverity.NewFunction, Title = $"{bills.Count} new {body.Company} bills", URL = "/ebills/overview",
                    Descr = string.Create(CultureInfo.InvariantCulture, $"{bills.Count} {body.Company} bills of {bills.Sum(b => b.Amount):0.00} EUR in all were read, the last issued on {bills.Max(b => b.IssueDate):dd/MM/yyyy}."),
                    CreatedDate = DateTimeOffset.Now,
                };
                context.Store.Write(d => d.Notifications.Add(notification));
                await events.SendNotification(context.TenantId, AccountEndpoints.ToDto(notification));
            }));
            var log = store.Read(d => d.SyncLog(taxpayerId, SyncType.Ebills));
            return log.IsCompletedSuccesfully ? Results.Ok() : Results.Problem("The bills history could not be read.");
        });

        // ---- Overview: contracts grid, card, charts, filters ----

        api.MapPost("/ebills/SupplierContractsGrid", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var rows = Contracts(d, user).Select(c =>
            {
                var bills = BillsOf(d, c).OrderByDescending(b => b.IssueDate).ToList();
                var latest = bills.FirstOrDefault();
                var previous = bills.Skip(1).FirstOrDefault();
                var change = latest is null || previous is null || previous.Amount == 0 ? 0 : Math.Round((latest.Amount - previous.Amount) / previous.Amount * 100, 2);
                return new SupplierContractDto
                {
                    ContractId = c.Id,
                    BillId = latest?.Id ?? Guid.Empty,
                    Company = c.Company,
                    Category = c.Category,
                    Description = Title(c),
                    LatestDebt = latest is null ? 0 : Settled(latest) ? latest.Amount : Open(latest),
                    DebtChangePercentage = Math.Abs(change),
                    DebtChangePercentageStatus = change > 0 ? PercentageStatus.Increase : change < 0 ? PercentageStatus.Decrease : PercentageStatus.None,
                    DueDate = latest?.DueDate,
                    Status = latest is not null && Settled(latest),
                    IsEPaid = latest?.Status == BillStatus.PaidByEpsilonPay,
                    PaymentCode = latest?.PaymentCode,
                    FileId = latest?.FileId,
                    ClientName = c.ClientName,
                    EPayAmount = latest is null ? 0 : EPaid(d, latest),
                };
            }).ToList();
            return Page(rows, post, r => [r.Company.GetDisplayName(), r.Description, r.ClientName, r.PaymentCode]);
        }));

        // The unpaid bills, soonest due first.
        api.MapGet("/ebills/cardswidget2", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            Contracts(d, user).SelectMany(c => BillsOf(d, c).Where(b => !Settled(b) && Open(b) > 0).Select(b => new CardsWidget2Dto
            {
                ContractId = c.Id, BillId = b.Id, Company = c.Company, Title = Title(c), DueDate = b.DueDate, TotalAmount = Open(b),
                IsPaid = false, ClientName = c.ClientName, PaymentCode = b.PaymentCode, EPayAmount = EPaid(d, b),
            })).OrderBy(b => b.DueDate).ToList()));

        // The bills' amounts per category: issued this year (0) or all (1).
        api.MapGet("/ebills/pie-chart", (ClaimsPrincipal user, DataStore store, int? filterOptions) => store.Read(d =>
            Contracts(d, user).SelectMany(c => BillsOf(d, c).Select(b => (c.Category, Bill: b)))
                .Where(x => filterOptions != 0 || x.Bill.IssueDate.Year == DateTimeOffset.Now.Year)
                .GroupBy(x => x.Category)
                .Select(g => new EbillsPieChartDto { Category = g.Key, TotalAmount = g.Sum(x => x.Bill.Amount) })
                .OrderBy(p => p.Category).ToList()));

        // The bills' amounts per month of issue, one line per year (this year and the one before), of one category or all.
        api.MapGet("/ebills/ChartWidget20", (ClaimsPrincipal user, DataStore store, string? filterOptions) => store.Read(d =>
        {
            ContractType? category = int.TryParse(filterOptions, out var key) ? (ContractType)key : null;
            var bills = Contracts(d, user).Where(c => category is null || c.Category == category).SelectMany(c => BillsOf(d, c)).ToList();
            var year = DateTimeOffset.Now.Year;
            return new[] { (year - 1, KTColor.ChartColor2), (year, KTColor.ChartColor1) }.Select(y => new LineChartData
            {
                Name = y.Item1.ToString(CultureInfo.InvariantCulture),
                Color = y.Item2,
                Data = Enumerable.Range(1, 12).Select(m => bills.Where(b => b.IssueDate.Year == y.Item1 && b.IssueDate.Month == m).Sum(b => b.Amount)).ToList(),
            }).ToList();
        }));

        api.MapGet("/ebills/supplier-company-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            Contracts(d, user).Select(c => c.Company).Distinct().OrderBy(c => c).ToDictionary(c => (int)c, c => c.GetDisplayName())));

        api.MapGet("/ebills/supplier-category-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            Contracts(d, user).Select(c => c.Category).Distinct().OrderBy(c => c).ToDictionary(c => (int)c, c => c.GetDisplayName())));

        // ---- Bills list ----

        // Filters: provider and category (keys joined by "|"), issueDate and dueDate ("0" this month, "1" this year).
        api.MapPost("/ebills/EBillsList", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var rows = Contracts(d, user).SelectMany(c => BillsOf(d, c).Select(b => new EbillsListDto
            {
                ContractId = c.Id, Id = b.Id, Provider = c.Company, Category = c.Category, ClientName = c.ClientName,
                Description = Description(c, b), IssueDate = b.IssueDate, IsPaid = Settled(b), Type = Enum.Parse<BillType>(b.BillType),
                TotalAmount = Open(b), DueDate = b.DueDate, Status = b.Status, PaymentCode = b.PaymentCode, FileId = b.FileId, EPayAmount = EPaid(d, b),
            })).ToList();
            var total = rows.Count;
            var filtered = rows.Where(r => Keys(post, "provider") is not { } providers || providers.Contains((int)r.Provider))
                .Where(r => Keys(post, "category") is not { } categories || categories.Contains((int)r.Category))
                .Where(r => InPeriod(post, "issueDate", r.IssueDate))
                .Where(r => InPeriod(post, "dueDate", r.DueDate))
                .ToList();
            var result = Page(filtered, post, r => [r.Provider.GetDisplayName(), r.Description, r.ClientName, r.PaymentCode]);
            result.RecordsTotal = total;
            return result;
        }));

        // ---- Provider view ----

        api.MapPost("/ebills/providersList", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var rows = Contracts(d, user).Select(c =>
            {
                var bills = BillsOf(d, c).OrderByDescending(b => b.IssueDate).ToList();
                var open = bills.Where(b => !Settled(b) && Open(b) > 0).ToList();
                var supplier = d.Suppliers.FirstOrDefault(s => s.Company == c.Company && s.Category == c.Category) ?? d.Suppliers.FirstOrDefault(s => s.Company == c.Company);
                var firstDue = open.Min(b => (DateTimeOffset?)b.DueDate);
                var stem = c.Company.GetDescription();
                return new ProvidersDto
                {
                    Id = c.Id, Provider = c.Company.GetDisplayName(), Title = Title(c), SupplierCompany = c.Company, Category = c.Category,
                    ClientName = c.ClientName, Address = c.Address, Phone = supplier?.Phone, Email = supplier?.Email, SupplyNumber = c.SupplyNumber,
                    ClientCode = c.ClientCode, FriendlyName = c.FriendlyName, OpenAmount = open.Sum(Open), OpenAmountExpDate = firstDue,
                    BackgroundColor = firstDue is null ? BackgroundColor.Success
                        : firstDue.Value.Date < DateTimeOffset.Now.Date ? BackgroundColor.Danger
                        : firstDue.Value.Date <= DateTimeOffset.Now.AddDays(3).Date ? BackgroundColor.Warning : BackgroundColor.Primary,
                    ImagePath = $"/media/providers/light-theme/{stem}_logo.png",
                    ImageDarkPath = $"/media/providers/dark-theme/{stem}_logo.png",
                    Bills = bills.Select(b => new SupplierContractBillDto
                    {
                        Id = b.Id, FileId = b.FileId, IssueDate = b.IssueDate, BillType = Enum.Parse<BillType>(b.BillType), TotalAmount = Open(b),
                        DueDate = b.DueDate, Status = b.Status, Provider = c.Company, PaymentCode = b.PaymentCode, EPayAmount = EPaid(d, b),
                    }).ToList(),
                };
            }).ToList();
            return Page(rows, post, r => [r.Title, r.Provider, r.Address, r.SupplyNumber, r.FriendlyName]);
        }));

        api.MapPut("/ebills/friendlyName", (ClaimsPrincipal user, DataStore store, FriendlyNameRequest body) =>
        {
            var name = string.IsNullOrWhiteSpace(body.FriendlyName) ? null : body.FriendlyName.Trim();
            if (name?.Length > 50)
                return Results.ValidationProblem(new Dictionary<string, string[]> { ["FriendlyName"] = ["At most 50 characters."] });
            return store.Write(d =>
            {
                var contract = d.SupplierContracts.FirstOrDefault(c => c.Id == body.SupplierContractId && c.TaxpayerId == user.Claims.GetTaxpayerGuidId());
                if (contract is null)
                    return Results.NotFound("No such contract.");
                contract.FriendlyName = name;
                return Results.Ok();
            });
        });

        // ---- Bill files and the supplier OTP ----

        // Plain text: the URL of the bill's file now, or a ticket when the file is fetched from a supplier that needs the
        // OTP (after it was passed), or "" when there is no file.
        api.MapGet("/ebills/GetDownloadUrl", (ClaimsPrincipal user, DataStore store, DocumentStore documents, Guid documentId) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var found = store.Read(d =>
            {
                var bill = d.SupplierBills.FirstOrDefault(b => b.Id == documentId && b.TaxpayerId == taxpayerId && d.SupplierContracts.Any(c => c.SupplyId == b.SupplyId));
                if (bill is null)
                    return null;
                var contract = d.SupplierContracts.First(c => c.SupplyId == bill.SupplyId);
                var sample = d.Files.FirstOrDefault(f => f.TaxpayerId == taxpayerId && f.Kind == "Bill");
                var live = bill.FileId is null && d.Suppliers.Any(s => s.Company == contract.Company && s.NeedsOtp);
                return new
                {
                    File = sample is null ? null : new DocumentFile($"{Description(contract, bill).Replace('/', '-')}.pdf", sample.ContentType, Convert.FromBase64String(sample.ContentBase64)),
                    HasFile = bill.FileId is not null,
                    Live = live,
                    Verified = live && OtpPassed(d, taxpayerId, contract.Company),
                    d.Taxpayer(taxpayerId).TenantId,
                };
            });
            if (found is null)
                return Results.NotFound("No such bill.");
            if (found.File is not null && found.HasFile)
                return DocumentStore.Answer(documents.Save(taxpayerId, found.File));
            if (found.File is not null && found.Verified)
                return DocumentStore.Answer(documents.SaveLater(found.TenantId, taxpayerId, () => Task.FromResult(found.File)));
            if (found.Live)
                return Results.BadRequest("The supplier asks for its OTP before it gives this bill.");
            return DocumentStore.Answer("");
        });

        api.MapGet("/eBills/VodafoneAuthWithOtp", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => OtpPassed(d, user.Claims.GetTaxpayerGuidId(), OtpCompany(d))));

        // The supplier sends a code by SMS to the mobile of the taxpayer's line with it.
        api.MapGet("/eBills/VodafoneAuthWithOtp_SendOtp", (ClaimsPrincipal user, DataStore store, Outbox outbox) =>
        {
            var phone = store.Read(d => OtpPhone(d, user.Claims.GetTaxpayerGuidId()));
            if (phone is null)
                return Results.NotFound("No line with a mobile number at this supplier.");
            var code = Outbox.NewCode();
            outbox.Send(OutboxChannel.Sms, phone, $"Your code to see your bills: {code}", code);
            return Results.Ok(true);
        });

        api.MapGet("/eBills/VodafoneAuthWithOtp_ValidateOtp", (ClaimsPrincipal user, DataStore store, Outbox outbox, string? otp) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var phone = store.Read(d => OtpPhone(d, taxpayerId));
            if (phone is null || !outbox.CheckCode(phone, otp))
                return false;
            store.Write(d =>
            {
                var company = OtpCompany(d);
                foreach (var login in d.SupplierCredentials.Where(c => c.TaxpayerId == taxpayerId && c.Company == company))
                    login.OtpVerifiedAt = DateTimeOffset.Now;
            });
            return true;
        });
    }

    // ---- The rules ----

    /// <summary>The supplier category a supply's contract type falls under.</summary>
    public static SupplierType TypeOf(ContractType category) => category switch
    {
        ContractType.Water => SupplierType.Water,
        ContractType.Phone or ContractType.InternetServices or ContractType.Cable => SupplierType.Telephony,
        _ => SupplierType.Electricity,
    };

    private static SupplierCredential? Login(StoreData d, Guid taxpayerId, SupplierCompany company, string? username, string? password) =>
        d.SupplierCredentials.FirstOrDefault(c => c.TaxpayerId == taxpayerId && c.Company == company && c.Username == username && c.Password == password);

    private static IEnumerable<SupplierContract> Contracts(StoreData d, ClaimsPrincipal user) =>
        d.SupplierContracts.Where(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId());

    private static IEnumerable<SupplierBill> BillsOf(StoreData d, SupplierContract c) => d.SupplierBills.Where(b => b.SupplyId == c.SupplyId);

    /// <summary>Paid to the supplier (or archived as paid): nothing is left to pay.</summary>
    private static bool Settled(SupplierBill b) => b.Status is BillStatus.Paid or BillStatus.Archive;

    /// <summary>What is left to pay of a bill.</summary>
    private static decimal Open(SupplierBill b) => Math.Max(0, b.Amount - b.PaidAmount);

    /// <summary>What EpsilonPay payments paid of a bill.</summary>
    private static decimal EPaid(StoreData d, SupplierBill b) => d.EpsilonPayPayments.Where(p => p.SupplierBillId == b.Id).Sum(p => p.Amount);

    private static string Title(SupplierContract c) => c.FriendlyName ?? $"{c.Company.GetDisplayName()} - {c.Category.GetDisplayName()}";

    private static string Description(SupplierContract c, SupplierBill b) => $"{c.Company.GetDisplayName()} bill {b.IssueDate:MM/yyyy}";

    /// <summary>The supplier that asks for an OTP before it gives bills.</summary>
    private static SupplierCompany OtpCompany(StoreData d) => d.Suppliers.First(s => s.NeedsOtp).Company;

    private static bool OtpPassed(StoreData d, Guid taxpayerId, SupplierCompany company) =>
        d.SupplierCredentials.Any(c => c.TaxpayerId == taxpayerId && c.Company == company && c.OtpVerifiedAt > DateTimeOffset.Now - OtpValidity);

    private static string? OtpPhone(StoreData d, Guid taxpayerId)
    {
        var company = OtpCompany(d);
        return d.SupplierContracts.Where(c => c.TaxpayerId == taxpayerId && c.Company == company)
            .Select(c => d.SupplierSupplies.FirstOrDefault(s => s.Id == c.SupplyId)?.Mobile).FirstOrDefault(m => !string.IsNullOrEmpty(m));
    }

    /// <summary>The keys of a multi-select filter ("1|3"), or null when it is not set.</summary>
    private static HashSet<int>? Keys(DataTablePostDto post, string name) =>
        post.Filters.TryGetValue(name, out var value) && !string.IsNullOrEmpty(value)
            ? value.Split('|').Select(k => int.TryParse(k, out var i) ? i : -1).ToHashSet()
            : null;

    /// <summary>A period filter: "0" this month, "1" this year, unset any date.</summary>
    private static bool InPeriod(DataTablePostDto post, string name, DateTimeOffset? date)
    {
        if (!post.Filters.TryGetValue(name, out var value) || string.IsNullOrEmpty(value))
            return true;
        var now = DateTimeOffset.Now;
        return date is { } d && d.Year == now.Year && (value != "0" || d.Month == now.Month);
    }

    /// <summary>One page of rows: searched (any of the texts contains the search), ordered by the posted columns, paged.</summary>
    private static DatatableBaseResult Page<T>(List<T> rows, DataTablePostDto post, Func<T, IEnumerable<string?>> texts)
    {
        IEnumerable<T> found = rows;
        if (!string.IsNullOrWhiteSpace(post.Search))
            found = found.Where(r => texts(r).Any(t => t?.Contains(post.Search.Trim(), StringComparison.CurrentCultureIgnoreCase) == true));
        return DataTables.Page(post, rows.Count, found);
    }
}
