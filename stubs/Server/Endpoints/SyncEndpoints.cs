// Stand-in for the backend's synchronization endpoints: they start background syncs that read the outside services.
using System.Security.Claims;
using Common.Libs.Extensions;
using QuateNor.Server.Services;

namespace QuateNor.Server.Endpoints;

public static class SyncEndpoints
{
    public static void MapSyncEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // Runs the auto syncs that are due (setting Sync:AutoTypes) and answers at once.
        api.MapPost("/Synchronization/sync-auto", (ClaimsPrincipal user, SyncRunner runner) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var due = runner.DueAutoTypes(taxpayerId);
            if (due.Length > 0)
                runner.Start(taxpayerId, due.Select(t => new SyncStep(t)).ToArray());
            return Results.Ok();
        });
    }
}
