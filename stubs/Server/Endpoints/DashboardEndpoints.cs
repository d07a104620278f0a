// Stand-in for the backend's dashboard endpoints: the obligations card, the expire-soon list, the accountant timeline and
// the debts history chart with its category filter. Every answer is computed from the store: the open debt installments
// and the open bills of the supplies added to QuateNor, the tax documents and the payroll periods submitted.
using System.Globalization;
using System.Security.Claims;
using Common.Libs.Extensions;
using Metronic.Components.Models;
using Metronic.Enums;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Dashboard;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;

namespace QuateNor.Server.Endpoints;

public static class DashboardEndpoints
{
    /// <summary>The timeline shows this many of the latest submissions.</summary>
    private const int TimelineItems = 20;

    private static readonly DebtInstallmentStatus[] PaidInstallment =
        [DebtInstallmentStatus.Paid, DebtInstallmentStatus.PaidByUser, DebtInstallmentStatus.PaidByEpsilonPay, DebtInstallmentStatus.Zero];

    private static readonly BillStatus[] PaidBill = [BillStatus.Paid, BillStatus.Archive, BillStatus.PaidByEpsilonPay];

    /// <summary>The chart's lines, one per main category.</summary>
    private static readonly Dictionary<DebtMainCategory, KTColor> LineColors = new()
    {
        [DebtMainCategory.AADE] = KTColor.Primary,
        [DebtMainCategory.KEAO] = KTColor.Warning,
        [DebtMainCategory.EFKA] = KTColor.Info,
        [DebtMainCategory.Bills] = KTColor.Success,
    };

    public static void MapDashboardEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // The open obligations summed per debt category, with the earliest due date: those due this month ("current"),
        // last month ("previous"), next month ("next"), or every one already past its due date ("overdue").
        api.MapGet("/dashboard/CardWidget1", (ClaimsPrincipal user, DataStore store, string? filterDate) =>
        {
            Func<DateTimeOffset, bool>? due = filterDate switch
            {
                "current" => d => InMonth(d, 0),
                "previous" => d => InMonth(d, -1),
                "next" => d => InMonth(d, 1),
                "overdue" => d => d.Date < DateTime.Today,
                _ => null,
            };
            if (due is null)
                return Results.BadRequest($"Unknown period '{filterDate}'.");
            return Results.Ok(store.Read(d => Open(d, user.Claims.GetTaxpayerGuidId()))
                .Where(o => due(o.DueDate))
                .GroupBy(o => o.Category)
                .OrderBy(g => g.Key)
                .Select(g => new CardsWidget1Dto { Category = g.Key, SumAmount = g.Sum(o => o.Balance), MinDate = g.Min(o => o.DueDate) })
                .ToList());
        });

        // The open obligations by due date: those due this month ("current") or all of them, the overdue ones too ("all").
        api.MapGet("/dashboard/ListWidget6", (ClaimsPrincipal user, DataStore store, string? filter) =>
        {
            if (filter is not ("current" or "all"))
                return Results.BadRequest($"Unknown filter '{filter}'.");
            return Results.Ok(store.Read(d => Open(d, user.Claims.GetTaxpayerGuidId()))
                .Where(o => filter == "all" || InMonth(o.DueDate, 0))
                .OrderBy(o => o.DueDate).ThenBy(o => o.Row.Title)
                .Select(o => o.Row)
                .ToList());
        });

        // The accountant's latest submissions: the tax documents and the payroll periods, newest first.
        api.MapGet("/dashboard/ListWidget5", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var documents = d.TaxDocuments.Where(t => t.TaxpayerId == taxpayerId)
                .Select(t => (Date: t.SubmissionDate, Item: new ListWidget5Dto { Id = t.Id, Title = t.Description, Subtitle = LocalResources.sDocumentSubmission }));
            var periods = d.PayrollPeriods.Where(p => p.TaxpayerId == taxpayerId && p.SubmissionDate is not null)
                .Select(p => (Date: p.SubmissionDate!.Value, Item: new ListWidget5Dto { Id = p.Id, Title = $"{LocalResources.sPayroll} {p.HrmPeriodText} {p.Year}", Subtitle = LocalResources.sUploadedPayRollPeriods, IsPayroll = true }));
            return documents.Concat(periods).OrderByDescending(x => x.Date).Take(TimelineItems)
                .Select(x => { x.Item.Label = x.Date.ToString("dd/MM", CultureInfo.InvariantCulture); return x.Item; })
                .ToList();
        }));

        // The main categories the taxpayer has obligations in, number → name (0, all of them, is the chart's default).
        api.MapGet("/dashboard/debtCategories-filter", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => All(d, user.Claims.GetTaxpayerGuidId())).Select(o => o.Main).Distinct().OrderBy(m => m)
                .ToDictionary(m => (int)m, m => m.GetDisplayName()));

        // What fell due in each month of this year, one line per main category (or the one asked for).
        api.MapGet("/dashboard/ChartWidget20", (ClaimsPrincipal user, DataStore store, int? category) =>
        {
            var year = DateTime.Today.Year;
            var chosen = (DebtMainCategory)(category ?? 0);
            if (chosen != 0 && !Enum.IsDefined(chosen))
                return Results.BadRequest($"Unknown category {category}.");
            return Results.Ok(store.Read(d => All(d, user.Claims.GetTaxpayerGuidId()))
                .Where(o => chosen == 0 || o.Main == chosen)
                .GroupBy(o => o.Main)
                .OrderBy(g => g.Key)
                .Select(g => new LineChartData
                {
                    Name = g.Key.GetDisplayName(),
                    Color = LineColors[g.Key],
                    Data = Enumerable.Range(1, 12).Select(month => g.Where(o => o.DueDate.Year == year && o.DueDate.Month == month).Sum(o => o.Amount)).ToList(),
                })
                .ToList());
        });
    }

    /// <summary>An obligation: a debt installment or a bill, as the list shows it, with what the card and chart group by.</summary>
    private record Obligation(DebtCategory Category, DebtMainCategory Main, DateTimeOffset DueDate, decimal Amount, decimal Balance, bool Paid, ListWidget6Dto Row);

    private static bool InMonth(DateTimeOffset date, int monthsFromNow)
    {
        var month = DateTime.Today.AddMonths(monthsFromNow);
        return date.Year == month.Year && date.Month == month.Month;
    }

    /// <summary>The obligations left to pay.</summary>
    private static List<Obligation> Open(StoreData d, Guid taxpayerId) => All(d, taxpayerId).Where(o => !o.Paid && o.Balance > 0).ToList();

    /// <summary>Every installment with a due date of the taxpayer's debts, and every bill of the supplies added to QuateNor.</summary>
    private static List<Obligation> All(StoreData d, Guid taxpayerId)
    {
        var installments =
            from i in d.DebtInstallments
            where i.TaxpayerId == taxpayerId && i.DueDate is not null
            join debt in d.Debts on i.DebtId equals debt.Id
            select new Obligation(debt.Category, debt.Office, i.DueDate!.Value, i.Amount, i.Amount - i.PaidAmount,
                i.MarkedPaidByUser || PaidInstallment.Contains(i.Status),
                new ListWidget6Dto
                {
                    Id = debt.Id,
                    IsDebt = true,
                    Title = debt.Description,
                    SubTitle = i.DueDate!.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    Amount = i.Amount - i.PaidAmount,
                    DueDate = i.DueDate!.Value,
                    HasSubsidy = i.HasSubsidy,
                    PaymentCode = debt.PaymentCode,
                    DebtType = debt.Type,
                    BillOrInstallmentId = i.Id,
                    EPayAmount = d.EpsilonPayPayments.Where(p => p.DebtInstallmentId == i.Id).Sum(p => p.Amount),
                });
        var bills =
            from c in d.SupplierContracts
            where c.TaxpayerId == taxpayerId
            join b in d.SupplierBills on c.SupplyId equals b.SupplyId
            select new Obligation(DebtCategory.Bills, DebtMainCategory.Bills, b.DueDate, b.Amount, b.Amount - b.PaidAmount,
                PaidBill.Contains(b.Status),
                new ListWidget6Dto
                {
                    Id = c.Id,
                    IsDebt = false,
                    Title = c.FriendlyName ?? $"{c.Company.GetDisplayName()} - {c.Category.GetDisplayName()}",
                    SubTitle = b.DueDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    Amount = b.Amount - b.PaidAmount,
                    DueDate = b.DueDate,
                    ClientName = c.ClientName,
                    PaymentCode = b.PaymentCode,
                    Company = c.Company,
                    BillOrInstallmentId = b.Id,
                    EPayAmount = d.EpsilonPayPayments.Where(p => p.SupplierBillId == b.Id).Sum(p => p.Amount),
                });
        return installments.Concat(bills).ToList();
    }
}
