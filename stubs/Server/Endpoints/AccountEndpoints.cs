// Stand-in for the backend's account endpoints of the app shell: sync log, user info, service flags and notifications.
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.AspNetCore.Mvc;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Account;

namespace QuateNor.Server.Endpoints;

public static class AccountEndpoints
{
    private const int NotificationsShown = 25;

    public static void MapAccountEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        api.MapGet("/account/DataSyncLog", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            return d.DataSyncLogs.Where(l => l.TaxpayerId == taxpayer.Id && Listed(l.SyncType)).OrderBy(l => l.SyncType).Select(l => new DataSyncLogDto
            {
                Username = taxpayer.Name,
                SyncType = l.SyncType,
                EndDate = l.EndDate,
                ActionLogger = DataStore.Copy(l.ActionLogger) ?? new(),
                IsCompleted = l.IsCompleted,
                IsCompletedSuccesfully = l.IsCompletedSuccesfully,
                IsFaulted = l.IsFaulted,
            }).ToList();
        }));

        api.MapGet("/account/UserSiderBar", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            return new UserSidebarDto
            {
                Name = taxpayer.Name,
                Username = taxpayer.Username,
                Title = taxpayer.Title,
                SubscriptionName = taxpayer.SubscriptionName,
                ExpirationDate = taxpayer.ExpirationDate,
            };
        }));

        api.MapGet("/account/UserInfo", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => DataStore.Copy(d.Taxpayer(user.Claims.GetTaxpayerGuidId()).UserInfo)));

        api.MapGet("/ebills/HasEbills", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => d.SupplierContracts.Any(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId())));

        api.MapGet("/payroll/HasIka", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => d.Credentials.Any(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId() && c.Source == EServiceType.Ika)));

        api.MapGet("/account/HasEpsilonPay", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => d.EpsilonPayCredentials.Any(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId())));

        // The newest unread dashboard notice, or a JSON null.
        api.MapGet("/account/HasDashboardNotification", (ClaimsPrincipal user, DataStore store) =>
        {
            var notice = store.Read(d => Notifications(d, user, NotificationKind.DashboardNotification).FirstOrDefault(n => !n.IsRead));
            return notice is null ? Results.Content("null", "application/json") : Results.Json(notice);
        });

        api.MapGet("/account/NotificationActivity", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => Notifications(d, user, NotificationKind.Activity).Take(NotificationsShown).ToList()));

        api.MapGet("/account/NotificationUpdate", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => Notifications(d, user, NotificationKind.Update).Take(NotificationsShown).ToList()));

        api.MapPut("/account/MarkNotificationsAsRead", (ClaimsPrincipal user, DataStore store, [FromBody] NotificationKind kind) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            store.Write(d =>
            {
                foreach (var n in d.Notifications.Where(n => n.TaxpayerId == taxpayerId && n.Kind == kind))
                    n.IsRead = true;
            });
            return Results.Ok();
        });
    }

    /// <summary>Whether the sync log lists a sync: all but Initial, the sign-up import. The client takes its completion as
    /// the end of the sign-up (it renews the session and reloads), so sync-all, which runs every listed sync, leaves it out.</summary>
    public static bool Listed(SyncType type) => type != SyncType.Initial;

    /// <summary>The taxpayer's notifications of one kind, newest first, as DTOs.</summary>
    private static IEnumerable<NotificationDto> Notifications(StoreData d, ClaimsPrincipal user, NotificationKind kind) =>
        d.Notifications.Where(n => n.TaxpayerId == user.Claims.GetTaxpayerGuidId() && n.Kind == kind)
            .OrderByDescending(n => n.CreatedDate)
            .Select(ToDto)
            .ToList();

    public static NotificationDto ToDto(Notification n) => new()
    {
        Id = n.Id, Kind = n.Kind, Type = n.Type, Severity = n.Severity, Title = n.Title, Descr = n.Descr, URL = n.URL,
        CreatedDate = n.CreatedDate, IsRead = n.IsRead,
    };
}
