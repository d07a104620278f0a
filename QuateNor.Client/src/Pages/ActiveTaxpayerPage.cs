/*
 * Serves as a base page for taxpayer views: it subscribes to tenant sync events and keeps a
 * two-item breadcrumb showing the latest sync status. On async initialization it notifies the
 * tenant state, subscribes its handler and loads the sync logs, and async disposal removes the
 * handler. Each sync event may call OnRefresh for the watched sync types, then the OnSyncEvent
 * hook, then triggers a re-render. Derived pages choose behaviour by setting BreadcrumbSyncType
 * and RefreshSyncType and overriding the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Localization;
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Libs.Extensions;
using Metronic.Enums;
using Metronic.Layout;
using Metronic.Layout.Models;
using Microsoft.AspNetCore.Authorization;
using QuateNor.Client.Components;
using QuateNor.Client.Services;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages
{
    [Authorize(Policy = "ActiveTaxpayer")]
    public class ActiveTaxpayerPage : ApplicationComponent, IDisposable, IAsyncDisposable
    {
        /// <summary>
        /// The first item links to the sync section; the second starts empty and is rewritten in
        /// place on every read of BreadcrumbSyncItems.
        /// </summary>
        private readonly BreadcrumbItem[] _breadcrumbSyncItems = new BreadcrumbItem[] {
            new() { Title = LocalResources.sLastSyncDate, Url="/account/overview_5#sync" }, new()
        };
        protected SyncType? BreadcrumbSyncType { get; set; }
        protected SyncType[]? RefreshSyncType { get; set; }
        private List<DataSyncLogDto>? DataSyncLogs { get; set; }
        /// <summary>
        /// Each read rebuilds the second item from DataSyncLogs, which is loaded only during
        /// initialization.
        /// </summary>
        protected BreadcrumbItem[] BreadcrumbSyncItems { get { UpdateSyncBreadCrumb(); return _breadcrumbSyncItems; } }

        protected virtual void OnDispose() { }
        protected virtual Task OnDisposeAsync() => Task.CompletedTask;

        protected virtual Task OnSyncEvent(TenantStateService.SyncEventKind kind, Guid syncId, DataSyncLog syncLog) { return Task.CompletedTask; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await TenantState.OnPageInitialized();
            // The handler is removed in DisposeAsync, while Dispose only runs the OnDispose hook.
            TenantState.SyncEventAsync += SyncEvent;
            this.DataSyncLogs = await TenantState.DataSyncLogs;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            OnDispose();
        }

        public async ValueTask DisposeAsync()
        {
            TenantState.SyncEventAsync -= SyncEvent;
            GC.SuppressFinalize(this);
            await OnDisposeAsync();
        }

        private async Task SyncEvent(TenantStateService.SyncEventKind kind, Guid syncId, DataSyncLog syncLog)
        {
            // Only completed syncs of a watched type lead to OnRefresh; every event still reaches
            // OnSyncEvent and causes a re-render.
            if (RefreshSyncType is not null && kind == TenantStateService.SyncEventKind.Completed && RefreshSyncType.Contains(syncLog.SyncType))
            {
                if (RefreshSyncType.Length > 1)
                {
                    var dataSyncLogs = await TenantState.DataSyncLogs;
                    // Logs of unwatched types are ignored; for example, watching A and B with A
                    // completed and B running gives OnRefresh(A, false), and null logs also give
                    // false.
                    var allSyncsCompleted = dataSyncLogs is not null && dataSyncLogs.All(d => !RefreshSyncType.Contains(d.SyncType) || (RefreshSyncType.Contains(d.SyncType) && d.IsCompleted));
                    await OnRefresh(syncLog.SyncType, allSyncsCompleted);
                }
                else
                    await OnRefresh(syncLog.SyncType, allSyncsCompleted: true);
            }
            await OnSyncEvent(kind, syncId, syncLog);
            // InvokeAsync runs the re-render on the component's dispatcher, since the event may be
            // raised from another context.
            await InvokeAsync(StateHasChanged);
        }

        private void UpdateSyncBreadCrumb()
        {
            if (BreadcrumbSyncType.HasValue && DataSyncLogs is not null)
            {
                // Url and hover colour are cleared first, so a pending sync shows as plain text;
                // only a completed sync sets the link again.
                _breadcrumbSyncItems[1].Url = default;
                _breadcrumbSyncItems[1].HoverColor = default;
                // First throws if DataSyncLogs holds no entry of the breadcrumb's sync type.
                var lastSync = DataSyncLogs.First(d => d.SyncType == BreadcrumbSyncType);
                if (!lastSync.IsCompleted)
                {
                    _breadcrumbSyncItems[1].Title = LocalResources.sPendingSync;
                    _breadcrumbSyncItems[1].Color = TextColor.Warning;
                }
                else
                {
                    _breadcrumbSyncItems[1].Url = "/account/overview_5#sync";
                    _breadcrumbSyncItems[1].Title = lastSync.EndDate is not null ? lastSync.EndDate!.Value.LocalDateTime.HumanizeDateTime() : GlobalResources.sNever;
                    // The colour is Default with no end date, Success for success without
                    // warnings, Info for success with warnings, and Danger otherwise.
                    _breadcrumbSyncItems[1].Color = lastSync.EndDate is null ? TextColor.Default :
                                                           (lastSync.IsCompletedSuccesfully && !lastSync.ActionLogger.HasWarnings()) ? TextColor.Success
                                                            : (lastSync.IsCompletedSuccesfully && lastSync.ActionLogger.HasWarnings()) ? TextColor.Info
                                                                : TextColor.Danger;
                }
            }
        }

        protected virtual Task OnRefresh(SyncType syncType, bool allSyncsCompleted) => Task.CompletedTask;
    }
}
