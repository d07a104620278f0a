/*
 * Builds the dashboard page by hand with a RenderTreeBuilder: a page title, a toolbar, and a
 * content layout that holds an optional notification notice, a row of three widgets and a row with
 * a chart. While rendering, it keeps references to each widget so that OnRefresh can reload them
 * once every sync has completed. ListWidget6 gets a callback that reloads only CardsWidget1 after
 * an e-payment. The notice depends on _notificationAlert, which is loaded during initialization
 * and cleared when the user closes the notice, after the server has been told the notification was
 * read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Enums;
using Metronic.Layout.Content;
using Metronic.Layout.Models;
using QuateNor.Client.Widgets.Cards;
using QuateNor.Client.Widgets.Charts;
using QuateNor.Client.Widgets.Lists;
using QuateNor.Client.Widgets.Notifications;
using QuateNor.Shared.Resources;
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using TaxPayer = Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.AccServices.Enums.Notification;

namespace QuateNor.Client.Pages;

[Route("/")]
public class Index : ActiveTaxpayerPage
{
    /// <summary>
    /// The widget fields are set only by AddComponentReferenceCapture during rendering, so they
    /// stay null until the widget has rendered once. OnRefresh and the e-payment callback use them
    /// without a null check.
    /// </summary>
    private CardsWidget1 _cardsWidget1;
    private ListWidget5 _listWidget5;
    private ListWidget6 _listWidget6;
    private ChartsWidget20 _chartWidget20;
    /// <summary>
    /// When this is non-null, the notice block is rendered. It is set in OnInitializedAsync and set
    /// back to null in NotificationNoticeClosed.
    /// </summary>
    private NotificationDto _notificationAlert;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals that increase in source order, so Blazor's
        // diffing can match frames between renders. Any new frame needs its own number that keeps
        // this order.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, LocalResources.sDashboard)));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenComponent<ContentToolbar>(4);
        builder.AddComponentParameter(5, "FluidContainer", false);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");

        builder.OpenComponent<ContentLayout>(7);
        builder.AddComponentParameter(8, "FluidContainer", false);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            // When no notification exists, frames 10 to 16 are skipped entirely. Because their
            // sequence numbers are fixed, the diff removes the notice cleanly once the field
            // becomes null.
            if (_notificationAlert != null)
            {
                content.OpenComponent<Div>(10);
                content.AddComponentParameter(11, "Classes", new Enum[] { Margin.Mb5, Margin.MbXl5 });
                content.AddAttribute(12, "ChildContent", (RenderFragment)(notice =>
                {
                    notice.OpenComponent<NotificationNotice>(13);
                    notice.AddComponentParameter(14, "Title", _notificationAlert.Title);
                    notice.AddComponentParameter(15, "Description", _notificationAlert.Descr);
                    // Passing this as the receiver makes Blazor re-render the page after
                    // NotificationNoticeClosed finishes.
                    notice.AddComponentParameter(16, "OnNotificationNoticeClose", EventCallback.Factory.Create(this, NotificationNoticeClosed));
                    notice.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<Div>(17);
            content.AddComponentParameter(18, "Classes", new Enum[] { GridContainer.Row, Gutter.G5, Gutter.GxXl10, Gutter.GyXl10 });
            content.AddAttribute(19, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Div>(20);
                row.AddComponentParameter(21, "Classes", new Enum[] { GridContainer.ColXl4 });
                row.AddAttribute(22, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<CardsWidget1>(23);
                    column.AddComponentReferenceCapture(24, value => _cardsWidget1 = (CardsWidget1)value);
                    column.CloseComponent();
                }));
                row.CloseComponent();
                row.AddMarkupContent(25, "\r\n\t\t");

                row.OpenComponent<Div>(26);
                row.AddComponentParameter(27, "Classes", new Enum[] { GridContainer.ColXl4 });
                row.AddAttribute(28, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<ListWidget6>(29);
                    // The lambda reads _cardsWidget1 when it is invoked, not when it is created,
                    // so it sees the reference captured during rendering. A payment reloads only
                    // the cards widget; the other widgets wait for OnRefresh.
                    column.AddComponentParameter(30, "RefreshDataAfterEPayment", EventCallback.Factory.Create(this, async () => await _cardsWidget1.RefreshData()));
                    column.AddComponentReferenceCapture(31, value => _listWidget6 = (ListWidget6)value);
                    column.CloseComponent();
                }));
                row.CloseComponent();
                row.AddMarkupContent(32, "\r\n\t\t");

                row.OpenComponent<Div>(33);
                row.AddComponentParameter(34, "Classes", new Enum[] { GridContainer.ColXl4, Margin.Mb5, Margin.MbXl10 });
                row.AddAttribute(35, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<ListWidget5>(36);
                    column.AddComponentReferenceCapture(37, value => _listWidget5 = (ListWidget5)value);
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(38, "\r\n\r\n\t");

            content.OpenComponent<Div>(39);
            content.AddComponentParameter(40, "Classes", new Enum[] { FlexDirection.Row, Gutter.G5, Gutter.GXl10 });
            content.AddAttribute(41, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Div>(42);
                row.AddComponentParameter(43, "Classes", new Enum[] { Margin.MbXl10 });
                row.AddAttribute(44, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<ChartsWidget20>(45);
                    column.AddComponentReferenceCapture(46, value => _chartWidget20 = (ChartsWidget20)value);
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The widgets show the debts, the e-bills, the tax documents and the payroll periods, so they reload
    /// when those syncs complete.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        RefreshSyncType = new[] { TaxPayer.SyncType.Debts, TaxPayer.SyncType.Ebills, TaxPayer.SyncType.secondTime, TaxPayer.SyncType.TP_SYNC_TA_PAYROLL };
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // A null result means there is no dashboard notification, so the notice is not rendered.
        _notificationAlert = await TenantState.HasDashboardNotification;
    }

    protected override async Task OnRefresh(TaxPayer.SyncType syncType, bool allSyncsCompleted)
    {
        await base.OnRefresh(syncType, allSyncsCompleted);

        // Nothing reloads after an individual sync; the reload happens only once all syncs have
        // completed. The four widgets reload one after another, so an exception in one skips the
        // reloads after it.
        if (allSyncsCompleted)
        {
            await _cardsWidget1.RefreshData();
            await _listWidget5.RefreshData();
            await _listWidget6.RefreshData();
            await _chartWidget20.RefreshData();
        }
    }
        
    private async Task NotificationNoticeClosed()
        {
            // The server is updated first. If the PUT throws, the local status and the field are
            // left unchanged and the notice stays on screen.
            await Http.PutResponse($"account/MarkNotificationsAsRead", NotificationKind.DashboardNotification);
            TenantState.UpdateDashboardNotificationStatus();
            _notificationAlert = null;
            // Setting the field to null hides the notice on the next render. InvokeAsync runs
            // StateHasChanged on the renderer's synchronization context.
            await InvokeAsync(StateHasChanged);
        }
}
