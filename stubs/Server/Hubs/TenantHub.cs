// Stand-in for the backend's real-time hub: each signed-in client joins the group of its tenant and gets that tenant's events.
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using Common.Shared.AccServices.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;

namespace QuateNor.Server.Hubs;

[Authorize]
public class TenantHub : Hub
{
    public static string Group(Guid tenantId) => $"tenant-{tenantId}";

    public Task JoinTenantGroup(Guid tenantId)
    {
        if (Context.User?.Claims.GetTenantGuidId() != tenantId)
            throw new HubException("This is not your tenant.");
        return Groups.AddToGroupAsync(Context.ConnectionId, Group(tenantId));
    }

    public Task LeaveTenantGroup(Guid tenantId) => Groups.RemoveFromGroupAsync(Context.ConnectionId, Group(tenantId));
}

/// <summary>The server → client events, each sent to the group of one tenant.</summary>
public class TenantEvents(IHubContext<TenantHub> hub)
{
    private IClientProxy To(Guid tenantId) => hub.Clients.Group(TenantHub.Group(tenantId));

    public Task SyncStarted(Guid tenantId, Guid syncId, DataSyncLog job) => To(tenantId).SendAsync("SyncStarted", syncId, job);

    public Task SyncUpdated(Guid tenantId, Guid syncId, DataSyncLog job) => To(tenantId).SendAsync("SyncUpdated", syncId, job);

    public Task SyncCompleted(Guid tenantId, Guid syncId, DataSyncLog job) => To(tenantId).SendAsync("SyncCompleted", syncId, job);

    public Task SendNotification(Guid tenantId, NotificationDto notification) => To(tenantId).SendAsync("SendNotification", notification);

    public Task UploadToStorageCompletedSuccesfully(Guid tenantId, Guid docId, string url, string? ticketId) =>
        To(tenantId).SendAsync("UploadToStorageCompletedSuccesfully", docId, url, ticketId);

    public Task UploadToStorageCompletedFaulty(Guid tenantId, Guid docId, string error, string? ticketId) =>
        To(tenantId).SendAsync("UploadToStorageCompletedFaulty", docId, error, ticketId);

    public Task SendTaxDocumentsEmailCompleted(Guid tenantId, string? error) => To(tenantId).SendAsync("SendTaxDocumentsEmailCompleted", error);

    public Task SendPayrollDocumentEmailCompleted(Guid tenantId, string? error) => To(tenantId).SendAsync("SendPayrollDocumentEmailCompleted", error);
}
