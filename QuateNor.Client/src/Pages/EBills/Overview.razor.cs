/*
 * Code-behind for the e-bills overview page: on start it reads tenant flags and sends tenants
 * without e-bills to the start page. When a refresh arrives, it reloads the contract table and
 * then the card, bar-chart and pie widgets. A wizard that closes with success reloads only the
 * table.
 */
using System.Text.Json;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Client.Widgets.Cards;
using QuateNor.Client.Widgets.Charts;
using QuateNor.Client.Widgets.Dialogs.Ebills;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;
using ButtonColor = Metronic.Enums.ButtonColor;
using ButtonSize = Metronic.Enums.ButtonSize;
using Gutter = Metronic.Enums.Gutter;
using Margin = Metronic.Enums.Margin;

namespace QuateNor.Client.Pages.EBills;


public partial class Overview : ActiveTaxpayerPage
{
    private EbillsDialogWizard _ebillsDialogWizard;
    private BillPaymentsDialogWizard _billPaymentsDialogWizard;
    private CardsWidget2 _cardsWidget2;
    private EBillsPieChartWidget _pieChart;
    private EbillsChartsWidget20 _chartWidget20;
    private bool _hasEpsilonPay;

    [Inject]
    private IDownloadHandler DownloadHandler { get; set; }

    private Datatable<SupplierContractDto> Datatable { get; set; }
    private PleaseWaitDialog UploadWaitDialog { get; set; }
    private OtpDialog _otpDialog { get; set; }


    protected override void OnInitialized()
    {
        base.OnInitialized();
        BreadcrumbSyncType = SyncType.Ebills;
        RefreshSyncType = new[] { SyncType.Ebills };
    }


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Both flags are awaited before any redirect, so _hasEpsilonPay is set even when the page
        // navigates away.
        var hasEbills = await TenantState.HasEbills;
        
        _hasEpsilonPay = await TenantState.HasEpsilonPay;
        if (!hasEbills)
        {
            TenantState.NavigateTo($"ebills/start");
        }
    }

    protected override async Task OnRefresh(SyncType syncType, bool allSyncsCompleted)
    {
        await base.OnRefresh(syncType, allSyncsCompleted);

        await RefreshAllWidgets();
    }

    /// <summary>
    /// Steps run one after another in this order; if one throws, the later widgets are not
    /// refreshed. Each widget field must already hold its component, because none is checked for
    /// null.
    /// </summary>
    private async Task RefreshAllWidgets()
    {
        await Datatable.Reload();
        await _cardsWidget2.Refresh();
        await _chartWidget20.RefreshEbillsChart();
        await _pieChart.RefreshPie();
    }

    /// <summary>
    /// The (Guid, decimal) payload is ignored, and the card and chart widgets keep their values
    /// until the next refresh.
    /// </summary>
    private async Task OnWizardCloseWithSuccess((Guid, decimal) data)
    {
        await Datatable.Reload();
    }
}
