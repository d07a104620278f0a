// Stand-in for the backend's synchronization endpoints of the account page's sync table: sync everything, or one kind of
// data. Each answers at once and starts its run once the answer is sent, so the client marks its rows pending before
// the run's events arrive.
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Server.Endpoints;

public static class UserSyncEndpoints
{
    public static void MapUserSyncEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // Every sync the taxpayer's log lists (account/DataSyncLog), one after another.
        api.MapPost("/synchronization/sync-all", (HttpContext http, DataStore store, SyncRunner runner) =>
        {
            var taxpayerId = http.User.Claims.GetTaxpayerGuidId();
            var types = store.Read(d => d.DataSyncLogs.Where(l => l.TaxpayerId == taxpayerId && AccountEndpoints.Listed(l.SyncType))
                .Select(l => l.SyncType).Distinct().OrderBy(t => t).ToArray());
            return StartAfterAnswer(http, runner, taxpayerId, types);
        });

        MapSingle(api, "/synchronization/sync-tax-docs", SyncType.TaxDocuments);
        MapSingle(api, "/synchronization/sync-debts", SyncType.Debts);
        MapSingle(api, "/synchronization/sync-ebills", SyncType.Ebills);
        MapSingle(api, "/synchronization/sync-payroll", SyncType.Payroll);
        MapSingle(api, "/synchronization/sync-aade-info", SyncType.AadeInfo);
    }

    private static void MapSingle(IEndpointRouteBuilder api, string route, SyncType type) =>
        api.MapPost(route, (HttpContext http, SyncRunner runner) => StartAfterAnswer(http, runner, http.User.Claims.GetTaxpayerGuidId(), type));

    private static IResult StartAfterAnswer(HttpContext http, SyncRunner runner, Guid taxpayerId, params SyncType[] types)
    {
        http.Response.OnCompleted(() =>
        {
            runner.Start(taxpayerId, types.Select(t => new SyncStep(t)).ToArray());
            return Task.CompletedTask;
        });
        return Results.Ok();
    }
}
