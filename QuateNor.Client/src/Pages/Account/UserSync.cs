/*
 * Renders a Blazor card with a "sync all" button, a table of data sync log rows keyed by SyncType
 * and a details dialog. The rows come from TenantState.DataSyncLogs once the component
 * initializes, and that same list is passed to the table and changed in place. Starting a sync,
 * for all rows or for one, posts to a synchronization endpoint and then resets the affected rows
 * to a pending state. Tenant state sync events make the component re-render, and they re-enable
 * the button once no row is pending. The event handler is attached in OnInitialized and removed in
 * Dispose.
 */
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices;
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http;
using System.Net.Http.Json;
using QuateNor.Client.Components;
using QuateNor.Client.Services;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Account
{

    public class UserSync : ApplicationComponent, IDisposable
    {
        /// <summary>
        /// Reference captured from the SyncDialog rendered at the end of BuildRenderTree; it stays
        /// null until the first render completes.
        /// </summary>
        private SyncDialog _syncDetailsComponent { get; set; }
        /// <summary>
        /// Captured from the toolbar button; SyncAll and SyncEvent toggle its Enabled flag and
        /// progress indicator through it.
        /// </summary>
        private Button SyncAllButton { get; set; }
        /// <summary>
        /// Null until OnInitializedAsync finishes loading. Rows are mutated in place, so the table,
        /// SyncAll and the row actions all see the same objects.
        /// </summary>
        private List<DataSyncLogDto> TableData { get; set; }
        public Datatable<DataSyncLogDto> Table { get; set; }
        /// <summary>
        /// Starts as an empty instance so the dialog's parameter is not null on the first render;
        /// the "logger" action replaces it with the selected row.
        /// </summary>
        private DataSyncLogDto DialogData { get; set; } = new DataSyncLogDto();

        /// <summary>
        /// Sequence numbers identify each source position for Blazor's render diffing, so they must
        /// stay constant per call site and must not be computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Card>(0);
            builder.AddComponentParameter(1, "Id", "SyncDataCard");
            builder.AddComponentParameter(2, "Classes", new Enum[] { Padding.Pb0, Margin.Mb5, Margin.MbXl10 });
            builder.AddComponentParameter(3, "FlushBorders", true);
            builder.AddComponentParameter(4, "ExtraClasses", "scroll-margin-top");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(6);
                cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<CardTitle>(8);
                    headerBuilder.CloseComponent();
                    headerBuilder.OpenComponent<CardToolbar>(10);
                    headerBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(toolbarBuilder =>
                    {
                        toolbarBuilder.OpenComponent<Button>(12);
                        toolbarBuilder.AddComponentParameter(13, "Id", "syncButton");
                        toolbarBuilder.AddComponentParameter(14, "Classes", new Enum[] { ButtonColor.Primary });
                        toolbarBuilder.AddComponentParameter(15, "Text", LocalResources.sSyncAll);
                        toolbarBuilder.AddComponentParameter(16, "IndicatorText", LocalResources.sSyncInProgress);
                        toolbarBuilder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<Button>(this, SyncAll));
                        // Stores the button instance so SyncAll and SyncEvent can change its state
                        // outside of a render.
                        toolbarBuilder.AddComponentReferenceCapture(18, value => SyncAllButton = (Button)value);
                        toolbarBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(20);
                cardBuilder.AddComponentParameter(21, "Id", "user-sync-card");
                cardBuilder.AddComponentParameter(22, "Classes", new Enum[] { Padding.Pt0 });
                cardBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<Datatable<DataSyncLogDto>>(24);
                    bodyBuilder.AddComponentParameter(25, "Data", TableData);
                    bodyBuilder.AddComponentParameter(26, "HeaderTextColor", TextColor.Gray400);
                    bodyBuilder.AddComponentParameter(27, "HeaderFontWeight", FontWeight.Bold);
                    // Rows are identified by their SyncType, which matches how the "sync" action
                    // finds its row in TableData.
                    bodyBuilder.AddComponentParameter(28, "KeyFieldname", "SyncType");
                    bodyBuilder.AddComponentParameter(29, "Paging", false);
                    bodyBuilder.AddComponentParameter(30, "AutoReload", true);
                    bodyBuilder.AddComponentParameter(31, "Ordering", false);
                    bodyBuilder.AddComponentParameter(32, "MinHeight", "317px");
                    // Points at the card body's Id "user-sync-card" set above.
                    bodyBuilder.AddComponentParameter(33, "ProcessingContainerId", "user-sync-card");
                    bodyBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        columnBuilder.OpenComponent<EnumDataColumn<SyncType>>(35);
                        columnBuilder.AddComponentParameter(36, "Title", LocalResources.sService);
                        columnBuilder.AddComponentParameter(37, "Width", 15);
                        columnBuilder.AddComponentParameter(38, "Data", "SyncType");
                        columnBuilder.AddComponentParameter(39, "Significance", DataColumn.ColumnSignificance.High);
                        columnBuilder.CloseComponent();

                        columnBuilder.OpenComponent<DateDataColumn>(41);
                        columnBuilder.AddComponentParameter(42, "Title", LocalResources.sLastSyncDate);
                        columnBuilder.AddComponentParameter(43, "Width", 7);
                        columnBuilder.AddComponentParameter(44, "Data", "EndDate");
                        columnBuilder.AddComponentParameter(45, "HumanizeDateTime", true);
                        columnBuilder.AddComponentParameter(46, "Significance", DataColumn.ColumnSignificance.High);
                        columnBuilder.CloseComponent();

                        columnBuilder.OpenComponent<DataColumn>(48);
                        columnBuilder.AddComponentParameter(49, "Title", LocalResources.sUser);
                        columnBuilder.AddComponentParameter(50, "Width", 15);
                        columnBuilder.AddComponentParameter(51, "Data", "Username");
                        columnBuilder.CloseComponent();

                        columnBuilder.OpenComponent<DataColumn>(53);
                        columnBuilder.AddComponentParameter(54, "Title", LocalResources.sResult);
                        columnBuilder.AddComponentParameter(55, "Width", 7);
                        // Checks run in a fixed order and the first match wins. For example, a row
                        // with EndDate set, IsCompleted true, and a logger with warnings but no
                        // errors shows the partial-success badge. A row without EndDate shows
                        // nothing, even while pending.
                        columnBuilder.AddComponentParameter(56, "OnRender", new Func<DataColumn.RenderArgs, string>(args =>
                        {
                            var row = args.Row as DataSyncLogDto;
                            if (!row.EndDate.HasValue)
                                return "";
                            if (!row.IsCompleted)
                                return "<span class=\"badge badge-light-info\">" + LocalResources.sPendingSync + "</span>";
                            if (row.ActionLogger.HasErrors())
                                return "<span class=\"badge badge-light-danger\">" + LocalResources.sFail + "</span>";
                            if (row.ActionLogger.HasWarnings())
                                return "<span class=\"badge badge-light-warning\">" + LocalResources.sPartialSuccess + "</span>";
                            return "<span class=\"badge badge-light-success\">" + LocalResources.sSuccess + "</span>";
                        }));
                        columnBuilder.CloseComponent();

                        columnBuilder.OpenComponent<ActionMenuDataColumn>(58);
                        columnBuilder.AddComponentParameter(59, "Width", 3);
                        columnBuilder.AddComponentParameter(60, "ClassName", "dt-right");
                        // The "sync" action posts to the endpoint for the row's SyncType and marks
                        // that row pending. The "logger" action opens the details dialog for the
                        // row.
                        columnBuilder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async arg =>
                        {
                            if (arg.MenuItem.Action == "sync")
                            {
                                try
                                {
                                    DataSyncLogDto dt = null;
                                    // Any SyncType not listed here leaves dt null and posts
                                    // nothing.
                                    switch (((DataSyncLogDto)arg.Row).SyncType)
                                    {
                                        case SyncType.TaxDocuments:
                                            dt = TableData.FirstOrDefault(t => t.SyncType == SyncType.TaxDocuments);
                                            await Http.Post("synchronization/sync-tax-docs");
                                            break;
                                        case SyncType.Debts:
                                            dt = TableData.FirstOrDefault(t => t.SyncType == SyncType.Debts);
                                            await Http.Post("synchronization/sync-debts");
                                            break;
                                        case SyncType.Ebills:
                                            dt = TableData.FirstOrDefault(t => t.SyncType == SyncType.Ebills);
                                            await Http.Post("Synchronization/sync-ebills");
                                            break;
                                        case SyncType.Payroll:
                                            dt = TableData.FirstOrDefault(t => t.SyncType == SyncType.Payroll);
                                            await Http.Post("synchronization/sync-payroll");
                                            break;
                                        case SyncType.AadeInfo:
                                            dt = TableData.FirstOrDefault(t => t.SyncType == SyncType.AadeInfo);
                                            await Http.Post("synchronization/sync-aade-info");
                                            break;
                                    }

                                    // This runs only if the post did not throw. Resetting the
                                    // flags makes the result column show the pending badge,
                                    // provided EndDate is already set. It also makes SyncEvent
                                    // treat the row as incomplete.
                                    if (dt != null)
                                    {
                                        dt.IsFaulted = false;
                                        dt.IsCompleted = false;
                                        dt.IsCompletedSuccesfully = false;
                                        dt.ActionLogger = new ActionLogger();
                                        // Marshals the re-render onto the renderer's
                                        // synchronization context.
                                        await InvokeAsync(StateHasChanged);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    await Toast.ShowError(ex.Message);
                                }
                            }
                            else if (arg.MenuItem.Action == "logger")
                            {
                                try
                                {
                                    // The selected row becomes the value passed to SyncDialog's
                                    // DialogData parameter, and the dialog is then opened through
                                    // the captured reference.
                                    DialogData = (DataSyncLogDto)arg.Row;
                                    await _syncDetailsComponent.Show();
                                }
                                catch (Exception ex)
                                {
                                    await Toast.ShowError(ex.Message);
                                }
                            }
                        }));
                        columnBuilder.AddComponentParameter(62, "Actions", new ActionMenuDataColumn.ActionMenu[]
                        {
                            new ActionMenuDataColumn.ActionMenu { Action = "sync", Text = LocalResources.sSynchronization },
                            new ActionMenuDataColumn.ActionMenu
                            {
                                Action = "logger",
                                Text = LocalResources.sShowLogger,
                                ShouldRender = arg => arg.Row != null && (arg.Row as DataSyncLogDto).ActionLogger.Any()
                            }
                        });
                        columnBuilder.CloseComponent();
                    }));
                    bodyBuilder.AddComponentReferenceCapture(63, value => Table = (Datatable<DataSyncLogDto>)value);
                    bodyBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Rendered outside the card so a single dialog instance serves every row; its
            // reference is captured for the "logger" action.
            builder.OpenComponent<SyncDialog>(65);
            builder.AddComponentParameter(66, "DialogData", DialogData);
            builder.AddComponentReferenceCapture(67, value => _syncDetailsComponent = (SyncDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Subscribing here, before the asynchronous data load, means events can arrive while
        /// TableData is still null; SyncEvent checks for that case.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            TenantState.SyncEventAsync += SyncEvent;
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Until this await completes, the table receives null as its Data.
            TableData = await TenantState.DataSyncLogs;

            // Forces a render with the loaded rows.
            StateHasChanged();
        }

        /// <summary>
        /// The event arguments are not used. The handler only scans TableData for pending rows. For
        /// example, with three rows where one still has IsCompleted false, the button stays
        /// disabled and only a re-render happens.
        /// </summary>
        private async Task SyncEvent(TenantStateService.SyncEventKind kind, Guid syncId, DataSyncLog syncLog)
        {
            if (TableData != null)
            {
                // The button is re-enabled only when every row reports IsCompleted; an empty list
                // also passes this check.
                if (!TableData.Any(t => !t.IsCompleted))
                {
                    SyncAllButton.Enabled = true;
                    await SyncAllButton.StopIndicator();
                }
            }
            // InvokeAsync is needed because the event may be raised outside the renderer's
            // synchronization context. The component re-renders whether or not TableData has
            // loaded.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The button is disabled and its indicator started before the request. On success it stays
        /// disabled until SyncEvent sees every row completed. On failure it is restored
        /// immediately.
        /// </summary>
        private async Task SyncAll()
        {
            SyncAllButton.Enabled = false;
            await SyncAllButton.StartIndicator();

            try
            {
                await Http.Post($"synchronization/sync-all");

                // Every row is reset to pending so the result column shows the pending badge
                // wherever EndDate is set, and SyncEvent keeps the button disabled until the rows
                // complete again.
                foreach (var item in TableData)
                {
                    item.IsFaulted = false;
                    item.IsCompleted = false;
                    item.IsCompletedSuccesfully = false;
                    item.ActionLogger = new ActionLogger();
                }
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                // Any exception, from the post or from the reset loop, is shown as a toast before
                // the button is restored.
                await Toast.ShowError(ex.Message);
                SyncAllButton.Enabled = true;
                await SyncAllButton.StopIndicator();
            }
        }

        /// <summary>
        /// Detaches the tenant state handler, so later sync events no longer call SyncEvent on this
        /// disposed component.
        /// </summary>
        public void Dispose()
        {
            TenantState.SyncEventAsync -= SyncEvent;
            GC.SuppressFinalize(this);
        }
    }
}
