// Stand-in for the backend's debts endpoints: the debts and installments the offices reported, as the debts pages read
// them (lists, installment plan, widget rows, the debt view), and the user's own "mark as paid" written back to the store.
using System.Globalization;
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.Debt;
using Microsoft.AspNetCore.Mvc;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Server.Endpoints;

public static class DebtsEndpoints
{
    private static readonly DebtInstallmentStatus[] PaidStatuses =
        [DebtInstallmentStatus.Paid, DebtInstallmentStatus.PaidByUser, DebtInstallmentStatus.PaidByEpsilonPay, DebtInstallmentStatus.Zero];

    public static void MapDebtsEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // The services (debt types) of the taxpayer's debts, number → label.
        api.MapGet("/debts/debtTypes-filter", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            d.Debts.Where(x => x.TaxpayerId == user.Claims.GetTaxpayerGuidId()).Select(x => x.Type).Distinct().OrderBy(t => t)
                .ToDictionary(t => (int)t, Label)));

        // A page of the taxpayer's debts; filters "type" (debt type numbers) and "status" (RegulatedStatus numbers).
        api.MapPost("/debts/DebtsList", (ClaimsPrincipal user, DataStore store, [FromBody] DataTablePostDto post) => store.Read(d =>
        {
            var all = d.Debts.Where(x => x.TaxpayerId == user.Claims.GetTaxpayerGuidId()).Select(x => ListRow(d, x)).ToList();
            var rows = all.Where(r => Matches(post, "type", (int)r.Type) && Matches(post, "status", (int)r.Status) && Searched(post, r.Description));
            return DataTables.Page(post, all.Count, rows);
        }));

        // A page of the installment plan; filters "dueDate" (FilterPeriod: 0 this month, 1 previous, 2 next, 3 overdue only)
        // and "source" (debt type numbers).
        api.MapPost("/debts/DebtsPlan", (ClaimsPrincipal user, DataStore store, [FromBody] DataTablePostDto post) => store.Read(d =>
        {
            var all = PlanRows(d, user.Claims.GetTaxpayerGuidId());
            var rows = all.Where(r => Matches(post, "source", (int)r.Source) && InPeriod(post, r) && Searched(post, r.Description));
            return DataTables.Page(post, all.Count, rows);
        }));

        // The rows the overview's widgets add up: every unpaid installment of the chosen services (all periods, since the
        // widgets pick the month themselves and the chart shows what is older), or the overdue ones when the period is
        // "overdue only".
        api.MapPost("/debts/CardWidget26", (ClaimsPrincipal user, DataStore store, [FromBody] DataTablePostDto post) => store.Read(d =>
            PlanRows(d, user.Claims.GetTaxpayerGuidId())
                .Where(r => !PaidStatuses.Contains(r.Status) && r.Balance > 0 && Matches(post, "source", (int)r.Source))
                .Where(r => Filter(post, "dueDate") != "3" || r.Status == DebtInstallmentStatus.Overdue)
                .OrderBy(r => r.DueDate).ToList()));

        api.MapPut("/debts/mark-paid", (ClaimsPrincipal user, DataStore store, [FromBody] Guid id) => store.Write(d =>
        {
            var installment = d.DebtInstallments.FirstOrDefault(i => i.Id == id && i.TaxpayerId == user.Claims.GetTaxpayerGuidId());
            if (installment is null)
                return Results.NotFound("The installment was not found.");
            if (installment.MarkedPaidByUser || PaidStatuses.Contains(installment.Status))
                return Results.BadRequest("The installment is already paid.");
            installment.MarkedPaidByUser = true;
            return Results.Ok();
        }));

        api.MapPut("/debts/mark-unpaid", (ClaimsPrincipal user, DataStore store, [FromBody] Guid id) => store.Write(d =>
        {
            var installment = d.DebtInstallments.FirstOrDefault(i => i.Id == id && i.TaxpayerId == user.Claims.GetTaxpayerGuidId());
            if (installment is null)
                return Results.NotFound("The installment was not found.");
            if (!installment.MarkedPaidByUser)
                return Results.BadRequest("Only a payment you marked yourself can be discarded.");
            installment.MarkedPaidByUser = false;
            return Results.Ok();
        }));

        // The debts of the view page's list, all at once; filter "status" (RegulatedStatus numbers) and the search text.
        api.MapPost("/debts/DebtsContactList", (ClaimsPrincipal user, DataStore store, [FromBody] DataTablePostDto post) => store.Read(d =>
            d.Debts.Where(x => x.TaxpayerId == user.Claims.GetTaxpayerGuidId())
                .Where(x => Matches(post, "status", (int)x.Status) && Searched(post, x.Description))
                .Select(x => ViewRow(d, x, withInstallments: false)).ToList()));

        // One debt with its installments.
        api.MapGet("/debts/DebtsListWithInstallments", (ClaimsPrincipal user, DataStore store, Guid debtid) => store.Read(d =>
        {
            var debt = d.Debts.FirstOrDefault(x => x.Id == debtid && x.TaxpayerId == user.Claims.GetTaxpayerGuidId());
            return debt is null ? Results.NotFound("The debt was not found.") : Results.Ok(ViewRow(d, debt, withInstallments: true));
        }));
    }

    // ---- Rows ----

    private static string Label(DebtType type) => type switch
    {
        DebtType.AadeCurrent => LocalResources.sAadeCurrent,
        DebtType.AadeOnRegulation => LocalResources.sAadeOnRegulation,
        DebtType.KeaoCurrent => LocalResources.sKeaoDebts,
        DebtType.KeaoOnRegulation => LocalResources.sKeaoOnRegulation,
        DebtType.EfkaMainDebts => LocalResources.sEFKA_Debts,
        DebtType.InsuranceCurrent => LocalResources.sInsuranceContributions,
        _ => type.GetDisplayName(),
    };

    private static List<DebtInstallment> Installments(StoreData d, Debt debt) =>
        d.DebtInstallments.Where(i => i.DebtId == debt.Id).OrderBy(i => i.InstallmentNum).ToList();

    private static decimal Balance(DebtInstallment i) => i.Amount - i.PaidAmount;

    /// <summary>The status shown: the user's own mark while it is set, else the office's.</summary>
    private static DebtInstallmentStatus Shown(DebtInstallment i) => i.MarkedPaidByUser ? DebtInstallmentStatus.PaidByUser : i.Status;

    private static decimal EPaid(StoreData d, DebtInstallment i) =>
        d.EpsilonPayPayments.Where(p => p.DebtInstallmentId == i.Id).Sum(p => p.Amount);

    private static double Percentage(decimal initial, decimal balance) =>
        initial <= 0 || balance >= initial ? 0 : (double)Math.Round((initial - balance) / initial * 100, 2);

    private static DebtsListDto ListRow(StoreData d, Debt debt)
    {
        var balance = Installments(d, debt).Sum(Balance);
        return new DebtsListDto
        {
            Id = debt.Id,
            Description = debt.Description,
            Type = debt.Type,
            OnRegulation = debt.OnRegulation,
            Year = debt.Year.ToString(CultureInfo.InvariantCulture),
            PaymentCode = debt.PaymentCode,
            CertificationDate = debt.CertificationDate,
            Status = debt.Status,
            InitialAmount = debt.InitialAmount,
            Balance = balance,
            Percentage = Percentage(debt.InitialAmount, balance),
        };
    }

    private static List<DebtsDto> PlanRows(StoreData d, Guid taxpayerId)
    {
        var debts = d.Debts.Where(x => x.TaxpayerId == taxpayerId).ToDictionary(x => x.Id);
        return d.DebtInstallments.Where(i => i.TaxpayerId == taxpayerId && debts.ContainsKey(i.DebtId)).Select(i =>
        {
            var debt = debts[i.DebtId];
            return new DebtsDto
            {
                Id = i.Id,
                DebtId = debt.Id,
                Description = debt.Description,
                Source = debt.Type,
                OnRegulation = debt.OnRegulation,
                InstallmentNum = i.InstallmentNum,
                Balance = Balance(i),
                DueDate = i.DueDate,
                Status = Shown(i),
                PaymentCode = debt.PaymentCode,
                HasSubsidy = i.HasSubsidy,
                EPayAmount = EPaid(d, i),
            };
        }).ToList();
    }

    private static DebtsViewPageDto ViewRow(StoreData d, Debt debt, bool withInstallments)
    {
        var installments = Installments(d, debt);
        var balance = installments.Sum(Balance);
        return new DebtsViewPageDto
        {
            Id = debt.Id,
            Description = debt.Description,
            Type = debt.Type,
            Year = debt.Year.ToString(CultureInfo.InvariantCulture),
            ShortYear = (debt.Year % 100).ToString("00", CultureInfo.InvariantCulture),
            PaymentCode = debt.PaymentCode,
            CertificationDate = debt.CertificationDate,
            Status = debt.Status,
            InitialAmount = debt.InitialAmount,
            Balance = balance,
            Percentage = Percentage(debt.InitialAmount, balance),
            Installments = withInstallments
                ? installments.Select(i => new DebtInstallmentDto
                {
                    Id = i.Id,
                    InstallmentNum = i.InstallmentNum,
                    DueDate = i.DueDate,
                    TotalDebt = i.Amount,
                    TotalBalance = Balance(i),
                    Status = Shown(i),
                    HasSubsidy = i.HasSubsidy,
                    EPayAmount = EPaid(d, i),
                }).ToList()
                : null,
        };
    }

    // ---- The data table post ----

    private static string? Filter(DataTablePostDto post, string name) =>
        post.Filters.FirstOrDefault(f => f.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value is { Length: > 0 } value ? value : null;

    /// <summary>True when the filter is not set or one of its values ("1|3") is the number.</summary>
    private static bool Matches(DataTablePostDto post, string name, int value) =>
        Filter(post, name) is not { } filter || filter.Split('|').Any(v => int.TryParse(v, out var n) && n == value);

    private static bool Searched(DataTablePostDto post, string? text) =>
        string.IsNullOrWhiteSpace(post.Search) || (text ?? "").Contains(post.Search.Trim(), StringComparison.CurrentCultureIgnoreCase);

    /// <summary>The installment is due in the chosen month (this one, the one before, the one after; this one when no period
    /// is posted, as the period select starts there) or, for "overdue only", is overdue.</summary>
    private static bool InPeriod(DataTablePostDto post, DebtsDto row)
    {
        var now = DateTimeOffset.Now;
        DateTimeOffset month;
        switch (Filter(post, "dueDate"))
        {
            case "3": return row.Status == DebtInstallmentStatus.Overdue;
            case "1": month = now.AddMonths(-1); break;
            case "2": month = now.AddMonths(1); break;
            default: month = now; break;
        }
        return row.DueDate is { } due && due.Year == month.Year && due.Month == month.Month;
    }
}
