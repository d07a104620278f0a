/*
 * Shows the active taxpayer's public debts as a server-side table, with three summary widgets
 * above it that are recomputed from the same filtered data. The page builds its whole UI in code
 * through BuildRenderTree and captures references to the table, the filter menu, the period
 * select, the widgets and the payment wizard. SetWidgetData reads the table's current request and
 * the selected period, fetches matching rows from the server, and fills the widget DTOs. Filter
 * changes, row actions (mark paid or unpaid) and sync refreshes each reload the table and then
 * rerun SetWidgetData, so the table and widgets stay in step.
 */
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Localization;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Enums;
using Metronic.Layout.Content;
using Metronic.Layout.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using QuateNor.Client.Widgets.Cards;
using QuateNor.Client.Widgets.Charts;
using QuateNor.Client.Widgets.Dialogs.Debts;
using QuateNor.Client.Widgets.Statistics;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;
using static QuateNor.Shared.Models.Debts.DebtsDto;

namespace QuateNor.Client.Pages.Debts
{
    /// <summary>
    /// Page reachable at /debts/overview; the taxpayer context, HTTP helpers, BlockUI, Toast,
    /// Alert, JS and TenantState used below all come from the ActiveTaxpayerPage base.
    /// </summary>
    [Route("/debts/overview")]
    public class Overview : ActiveTaxpayerPage
    {
        /// <summary>
        /// Captured by the reference capture in BuildDatatable; null until the first render, so
        /// methods that use it must run after rendering.
        /// </summary>
        private Datatable<DebtsDto> Datatable { get; set; }
        private FilterMenu FilterMenu { get; set; }
        /// <summary>
        /// Captured in BuildFilterMenuBody and read by SetWidgetData to know which period the
        /// widgets should summarise.
        /// </summary>
        private Select2<PeriodFilter> periodFilterSelect { get; set; }
        /// <summary>
        /// Passed by reference to CardWidget26 and updated in place by SetWidgetData, so it is
        /// never replaced by a new instance.
        /// </summary>
        private CardWidget26Dto CardWidget26Data { get; set; } = new CardWidget26Dto();
        private StatisticsWidget5Dto StatisticsWidget5Data { get; set; } = new StatisticsWidget5Dto();
        /// <summary>
        /// Options for the period select; Key holds the FilterPeriod value as an int so it can be
        /// compared with the casts in SetWidgetData. The first entry, ThisMonth, is the one
        /// restored by OnResetFilter.
        /// </summary>
        private List<PeriodFilter> PeriodFilters { get; set; } = new List<PeriodFilter>
        {
            new PeriodFilter { Key = (int)FilterPeriod.ThisMonth, Value = LocalResources.sThisMonth },
            new PeriodFilter { Key = (int)FilterPeriod.PreviousMonth, Value = LocalResources.sPreviousMonth },
            new PeriodFilter { Key = (int)FilterPeriod.NextMonth, Value = LocalResources.sNextMonth },
            new PeriodFilter { Key = (int)FilterPeriod.OverdueOnly, Value = LocalResources.sOverdueOnly },
        };
        /// <summary>
        /// Debts grouped by DebtType for the pie chart; set to null while SetWidgetData runs, and
        /// left empty in OverdueOnly mode.
        /// </summary>
        private List<IGrouping<DebtType, DebtsDto>> PieRawData { get; set; }
        /// <summary>
        /// Loaded once in OnInitializedAsync; controls whether the EpsilonPay amount column is
        /// visible.
        /// </summary>
        private bool _hasEpsilonPay;
        /// <summary>
        /// Service options for the multi-select filter, loaded from the server; stays null if the
        /// server returns null.
        /// </summary>
        private Dictionary<int, string> _debtTypeFilterValues;
        /// <summary>
        /// Period currently summarised by the widgets, cascaded to them under the name
        /// "PeriodFilter"; falls back to the enum default when nothing is selected.
        /// </summary>
        private FilterPeriod FilterPeriodValue { get; set; }

        private StatisticsWidget5 _statisticsWidget5;
        private CardWidget26 _cardWidget26;
        private DebtsPieChartWidget _debtsPieChartWidget;
        private DebtsPaymentsDialogWizard _debtsPaymentsDialogWizard;

        /// <summary>
        /// Item type for the period Select2; Key is the FilterPeriod as int, Value the localised
        /// label.
        /// </summary>
        private class PeriodFilter
        {
            public int Key { get; set; }
            public string Value { get; set; }
        }

        #region INIT

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Links the breadcrumbs to the Debts sync, and RefreshSyncType makes the base class
            // call OnRefresh when a Debts sync is reported.
            BreadcrumbSyncType = SyncType.Debts;
            RefreshSyncType = new SyncType[] { SyncType.Debts };
        }
         
        /// <summary>
        /// Runs before the first render completes, so it only loads data and does not touch any
        /// captured component reference.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Must be known before the columns are built, because the EpsilonPay column's Visible
            // parameter reads this field.
            _hasEpsilonPay = await TenantState.HasEpsilonPay;
            // Fills the service filter options so the second Select2 in the filter menu has a
            // datasource.
            await GetDebtTypeFilterValues();
        }

        #endregion

        #region REFRESH

        /// <summary>
        /// Called by the base page when a watched sync reports progress; recomputes the widgets
        /// first and then reloads the table so both show the refreshed data.
        /// </summary>
        protected override async Task OnRefresh(SyncType syncType, bool allSyncsCompleted)
        {
            await base.OnRefresh(syncType, allSyncsCompleted);

            await SetWidgetData();
            await Datatable.Reload();
        }

        #endregion

        #region TABLE

        /// <summary>
        /// Blocks the filter menu element while the service list is fetched; the id matches the
        /// FilterMenu's Id parameter. Errors propagate to the caller, and the finally block always
        /// releases the block, even on failure.
        /// </summary>
        private async Task GetDebtTypeFilterValues()
        {
            await BlockUI.Block("debts-overview-fmenu");

            try
            {
                var debtTypeFilterValues = await Http.GetModel<Dictionary<int, string>>("debts/debtTypes-filter");
                // A null response leaves the previous value in place rather than clearing the
                // options.
                if (debtTypeFilterValues != null)
                    _debtTypeFilterValues = debtTypeFilterValues;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                await BlockUI.Release("debts-overview-fmenu");
            }
        }

        /// <summary>
        /// Table OnInit callback; it is the first point where the table, select and widget
        /// references are all available, so the widgets are filled here instead of during
        /// initialisation.
        /// </summary>
        private async Task OnTableInit()
        {
            await SetWidgetData();
        }

        /// <summary>
        /// Sends the row id to the server, then reloads the table and widgets so the new status and
        /// totals appear; if the PUT throws, the reloads are skipped and the exception reaches the
        /// menu handler, which shows it as a toast.
        /// </summary>
        private async Task MarkAsPaid(Guid id)
        {
            await Http.PutResponse("debts/mark-paid", id);
            await Datatable.Reload();
            await SetWidgetData();
        }

        /// <summary>
        /// Mirror of MarkAsPaid against the mark-unpaid endpoint, with the same reload order and
        /// error path.
        /// </summary>
        private async Task MarkAsUnPaid(Guid id)
        {
            await Http.PutResponse("debts/mark-unpaid", id);
            await Datatable.Reload();
            await SetWidgetData();
        }

        /// <summary>
        /// Wizard success callback; the (id, amount) tuple is not used, and only the table is
        /// reloaded.
        /// </summary>
        private async Task OnWizardCloseWithSuccess((Guid, decimal) data)
        {
            await Datatable.Reload();
        }

        #endregion

        #region WIDGETS

        /// <summary>
        /// Recomputes all three widgets from a server query that uses the table's current request,
        /// so the widgets follow the same search and filter criteria as the table. Each widget is
        /// blocked during the work and unblocked in finally, even if the HTTP call throws.
        /// </summary>
        private async Task SetWidgetData()
        {
            await _statisticsWidget5.Block();
            await _cardWidget26.Block();
            await _debtsPieChartWidget.Block();

            try
            {
                // Cleared first so a failure part way leaves no stale pie data from the previous
                // filter.
                PieRawData = null;

                // Reuses the table's current post body, including filters and search, so the
                // widget data matches what the table shows.
                var dtPostDto = await Datatable.GetDataTablePost();
                // A null response becomes an empty list, so the sums below become 0 and the colour
                // falls through to success.
                var rawData = await Http.PostModel<List<DebtsDto>, DataTablePostDto>("debts/CardWidget26", dtPostDto) ?? [];

                // The selected period drives both the date window and which branch runs below; it
                // can be null if nothing is selected.
                var filterPeriodOption = await periodFilterSelect.GetSelectedItem();

                // Stays at the default value for OverdueOnly or when nothing is selected; in the
                // latter case the month checks below compare against January of year 1.
                var filterDate = default(DateTimeOffset);

                // Turns the period into a reference date; only its year and month are used later.
                // For example, if now is in December, NextMonth gives January of the following
                // year, which is why every month test also compares Year.
                switch (filterPeriodOption?.Key)
                {
                    case (int)FilterPeriod.ThisMonth:
                        filterDate = DateTimeOffset.Now;
                        break;
                    case (int)FilterPeriod.PreviousMonth:
                        filterDate = DateTimeOffset.Now.AddMonths(-1);
                        break;
                    case (int)FilterPeriod.NextMonth:
                        filterDate = DateTimeOffset.Now.AddMonths(1);
                        break;
                }

                // Starts empty rather than null, so the pie receives an empty list in OverdueOnly
                // mode.
                PieRawData = [];
                List<DebtsDto> statisticRawData = [];

                /* Ληξιπρόθεσμα */
                if (filterPeriodOption?.Key == (int)FilterPeriod.OverdueOnly)
                {
                    // Overdue mode ignores dates: every row is counted for the statistic, and each
                    // card total sums only rows whose status is Overdue.
                    FilterPeriodValue = FilterPeriod.OverdueOnly;
                    statisticRawData = rawData;

                    // Each card total sums Balance over one debt source; for example, AadeCurrent
                    // rows with balances 100 (Overdue) and 50 (Pending) give AadeCurrent = 100
                    // here.
                    CardWidget26Data.AadeCurrent = rawData.Where(x => x.Source.Equals(DebtType.AadeCurrent) && x.Status == DebtInstallmentStatus.Overdue).Sum(x => x.Balance);
                    CardWidget26Data.AadeOnRegulation = rawData.Where(x => x.Source.Equals(DebtType.AadeOnRegulation) && x.Status == DebtInstallmentStatus.Overdue).Sum(x => x.Balance);
                    CardWidget26Data.KeaoDebts = rawData.Where(x => x.Source.Equals(DebtType.KeaoCurrent) && x.Status == DebtInstallmentStatus.Overdue).Sum(x => x.Balance);
                    CardWidget26Data.KeaoOnRegulation = rawData.Where(x => x.Source.Equals(DebtType.KeaoOnRegulation) && x.Status == DebtInstallmentStatus.Overdue).Sum(x => x.Balance);
                    // The Efka total pools five sources: insurance, professional office (current
                    // and on regulation), and notary on regulation.
                    CardWidget26Data.Efka = rawData.Where(x => (x.Source.Equals(DebtType.InsuranceCurrent) ||
                                                          x.Source.Equals(DebtType.InsuranceOnRegulation) ||
                                                          x.Source.Equals(DebtType.ProfOfficeCurrent) ||
                                                          x.Source.Equals(DebtType.ProfOfficeOnRegulation) ||
                                                          x.Source.Equals(DebtType.NotaryOnRegulation)) &&
                                                          x.Status == DebtInstallmentStatus.Overdue).Sum(x => x.Balance);
                }

                /* Επιλεγμένο Μήνας */
                if (filterPeriodOption?.Key != (int)FilterPeriod.OverdueOnly)
                {
                    // Every other choice, including a null selection, uses the month window, and
                    // the period is stored for the cascading value.
                    FilterPeriodValue = filterPeriodOption != null ? (FilterPeriod)filterPeriodOption.Key : default;
                    // The statistic uses only rows with a due date in filterDate's year and month;
                    // rows without a DueDate are excluded.
                    statisticRawData = [.. rawData.Where(x => x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)];

                    /* Χρέη Α.Α.Δ.Ε. */
                    CardWidget26Data.AadeCurrent = rawData.Where(x => x.Source.Equals(DebtType.AadeCurrent) &&
                                                               x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)
                                                          .Sum(x => x.Balance);

                    /* AADE on Regulation */
                    CardWidget26Data.AadeOnRegulation = rawData.Where(x => x.Source.Equals(DebtType.AadeOnRegulation) &&
                                                                     x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)
                                                                .Sum(x => x.Balance);

                    /* KEAO Debts */
                    CardWidget26Data.KeaoDebts = rawData.Where(x => x.Source.Equals(DebtType.KeaoCurrent) &&
                                                              x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)
                                                        .Sum(x => x.Balance);

                    /* KeaoOnRegulation */
                    CardWidget26Data.KeaoOnRegulation = rawData.Where(x => x.Source.Equals(DebtType.KeaoOnRegulation) &&
                                                              x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)
                                                        .Sum(x => x.Balance);

                    /* ΕΦΚΑ */
                    CardWidget26Data.Efka = rawData.Where(x => (x.Source.Equals(DebtType.InsuranceCurrent) ||
                                                          x.Source.Equals(DebtType.InsuranceOnRegulation) ||
                                                          x.Source.Equals(DebtType.ProfOfficeCurrent) ||
                                                          x.Source.Equals(DebtType.ProfOfficeOnRegulation) ||
                                                          x.Source.Equals(DebtType.NotaryOnRegulation)) &&
                                                          x.DueDate.HasValue && x.DueDate.Value.Year == filterDate.Year && x.DueDate.Value.Month == filterDate.Month)
                                                   .Sum(x => x.Balance);

                    // The pie groups rows whose due date falls before the cut-off given by
                    // filterDate's BeginOfMonth, by source; it is not limited to the selected
                    // month like the card totals above.
                    PieRawData.AddRange(rawData.Where(x => x.DueDate.HasValue && x.DueDate.Value.DateTime < filterDate.DateTime.BeginOfMonth()).GroupBy(x => x.Source).ToList());
                }

                // The statistic amount is the balance total of whichever row set the branch above
                // selected.
                StatisticsWidget5Data.Amount = statisticRawData.Sum(x => x.Balance);
                // Overdue mode shows a fixed label; otherwise the label is sAmountUntil followed
                // by the month name of filterDate.
                StatisticsWidget5Data.DateText = filterPeriodOption?.Key == (int)FilterPeriod.OverdueOnly ? LocalResources.sBeenOverdue : $"{LocalResources.sAmountUntil} " + filterDate.Date.MonthName();
                // The colour follows status priority Overdue, then Pending, then PendingExpiring,
                // then success; for example, rows Pending and PendingExpiring give primary, and an
                // empty set gives success.
                StatisticsWidget5Data.Color = statisticRawData.Any(x => x.Status == DebtInstallmentStatus.Overdue) ? BackgroundColor.danger : (statisticRawData.Any(x => x.Status == DebtInstallmentStatus.Pending) ? BackgroundColor.primary : (statisticRawData.Any(x => x.Status == DebtInstallmentStatus.PendingExpiring) ? BackgroundColor.warning : BackgroundColor.success));
            }
            finally
            {
                // Unblocks in the same order as the blocks, even after an exception, so no widget
                // stays locked.
                await _statisticsWidget5.Unblock();
                await _cardWidget26.Unblock();
                await _debtsPieChartWidget.Unblock();
            }
        }

        #endregion

        #region DATATABLE
       
        /// <summary>
        /// Reset handler: returns the menu to its baseline, which is only the dueDate filter at
        /// "0", then searches and refreshes the widgets.
        /// </summary>
        private async Task OnResetFilter(FilterMenu fmenu)
        {
            // Clearing removes the service selection too, leaving only the entry added on the next
            // line.
            fmenu.Filters.Clear();
            // This exact single entry is what the filter button's colour callback treats as the
            // unfiltered state.
            fmenu.Filters.Add("dueDate", "0");

            // Puts the select back on the first option (ThisMonth) so SetWidgetData reads the same
            // period the filters describe.
            await periodFilterSelect.SetSelectedItems(new PeriodFilter[] { PeriodFilters.First() });
            await ApplyFilterAndSearch(fmenu);
            await SetWidgetData();
        }

        /// <summary>
        /// Apply handler: the table search must run first, because SetWidgetData reads the table's
        /// post body to build its own query.
        /// </summary>
        private async Task OnApplyFilter(FilterMenu fmenu)
        {
            await ApplyFilterAndSearch(fmenu);
            await SetWidgetData();
        }

        /// <summary>
        /// Passes the filter menu's key/value filters to the table with no free-text search, which
        /// triggers a server reload.
        /// </summary>
        private async Task ApplyFilterAndSearch(FilterMenu fmenu)
        {
            await Datatable.SearchTable(null, fmenu.Filters);
        }

        #endregion

        #region LAYOUT

        /// <summary>
        /// Builds the page by hand: the toolbar, the content layout and the payments wizard.
        /// Sequence numbers are fixed literals and unique across this file's builders, which
        /// Blazor's diffing relies on, so new elements need numbers that are not used yet.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The toolbar holds the title, breadcrumbs from the base page, and the filter button
            // and menu.
            builder.OpenComponent<ContentToolbar>(0);
            builder.AddComponentParameter(1, "PageTitle", LocalResources.sPublicDebts);
            builder.AddComponentParameter(2, "Breadcrumbs", BreadcrumbSyncItems);
            builder.AddComponentParameter(3, "FluidContainer", false);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildToolbarContent);
            builder.CloseComponent();

            builder.OpenComponent<ContentLayout>(58);
            builder.AddComponentParameter(59, "FluidContainer", false);
            builder.AddComponentParameter(60, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();

            // The wizard is rendered once at page level and opened from table cells and menu
            // actions through the captured reference.
            builder.OpenComponent<DebtsPaymentsDialogWizard>(188);
            builder.AddComponentParameter(189, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, OnWizardCloseWithSuccess));
            // Assigned after render; the click handlers that call Show depend on this reference
            // being set.
            builder.AddComponentReferenceCapture(190, value => _debtsPaymentsDialogWizard = (DebtsPaymentsDialogWizard)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Filter button plus its dropdown menu; the button opens the menu on click and anchors it
        /// at the bottom end.
        /// </summary>
        private void BuildToolbarContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(5);
            builder.AddComponentParameter(6, "Classes", new Enum[] { ButtonSize.sm });
            builder.AddComponentParameter(7, "Color", ButtonColor.light);
            builder.AddComponentParameter(8, "Text", GlobalResources.sFilter);
            builder.AddComponentParameter(9, "MenuTrigger", MenuTriggerKind.click);
            builder.AddComponentParameter(10, "MenuPlacement", MenuPlacementKind.bottom_end);
            builder.AddComponentParameter(11, "MenuStatic", true);
            // The button is light when the menu is not yet captured or holds only dueDate = "0",
            // the state OnResetFilter creates. Any other filter, such as a service selection,
            // makes it primary to show that filtering is active.
            builder.AddComponentParameter(12, "OnCustomColor", new Func<ButtonColor>(() =>
                FilterMenu == null || FilterMenu.Filters.Count == 1 && FilterMenu.Filters.ContainsKey("dueDate") && FilterMenu.Filters["dueDate"] == "0"
                    ? ButtonColor.light
                    : ButtonColor.primary));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(14, (MarkupString)KTTheme.GetIcon("filter", "fs-6", ""));
            }));
            builder.CloseComponent();

            // Wires OnApply and OnReset to the handlers above; its Id is also the BlockUI target
            // used while service options load.
            builder.OpenComponent<FilterMenu>(16);
            builder.AddComponentParameter(17, "Classes", new Enum[] { WidthMax.mw_300px });
            builder.AddComponentParameter(18, "OnApply", EventCallback.Factory.Create<FilterMenu>(this, OnApplyFilter));
            builder.AddComponentParameter(19, "OnReset", EventCallback.Factory.Create<FilterMenu>(this, OnResetFilter));
            // Shared with GetDebtTypeFilterValues, so renaming it requires updating the BlockUI
            // calls.
            builder.AddComponentParameter(20, "Id", "debts-overview-fmenu");
            builder.AddComponentParameter(21, "Body", (RenderFragment)BuildFilterMenuBody);
            // Captured so the button colour callback can inspect the current filters.
            builder.AddComponentReferenceCapture(56, value => FilterMenu = (FilterMenu)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two labelled selects; each select's FilterName becomes the key in FilterMenu.Filters,
        /// here "dueDate" and "source".
        /// </summary>
        private void BuildFilterMenuBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(22);
            builder.AddComponentParameter(23, "Classes", new Enum[] { Margin.mb_5 });
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Label>(25);
                content.AddComponentParameter(26, "Classes", new Enum[] { FormControlStyle.form_label, FontSize.fs_6, FontWeight.fw_bold });
                content.AddComponentParameter(27, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(28, LocalResources.sPeriod);
                    label.AddContent(29, ":");
                }));
                content.CloseComponent();

                // Period select bound to PeriodFilters; its FilterName "dueDate" matches the key
                // that OnResetFilter writes.
                content.OpenComponent<Select2<PeriodFilter>>(31);
                content.AddComponentParameter(32, "FilterName", "dueDate");
                content.AddComponentParameter(33, "Datasource", PeriodFilters);
                // Default value 0, the same "0" that OnResetFilter writes and the button colour
                // check treats as unfiltered.
                content.AddComponentParameter(34, "DefaultValue", 0);
                content.AddComponentParameter(35, "HideSearch", true);
                content.AddComponentParameter(36, "DropDownWidth", WidthMin.min_w_200px);
                // SetWidgetData reads the selected item through this reference.
                content.AddComponentReferenceCapture(37, value => periodFilterSelect = (Select2<PeriodFilter>)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(39);
            builder.AddComponentParameter(40, "Classes", new Enum[] { Margin.mb_7 });
            builder.AddComponentParameter(41, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Label>(42);
                content.AddComponentParameter(43, "Classes", new Enum[] { FormControlStyle.form_label, FontSize.fs_6, FontWeight.fw_bold });
                content.AddComponentParameter(44, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(45, LocalResources.sService);
                    label.AddContent(46, ":");
                }));
                content.CloseComponent();

                // Multi-select of services keyed by int; it is clearable, and an empty selection
                // shows the sAll placeholder.
                content.OpenComponent<Select2<KeyValuePair<int, string>>>(48);
                content.AddComponentParameter(49, "Placeholder", LocalResources.sAll);
                content.AddComponentParameter(50, "FilterName", "source");
                // Null until GetDebtTypeFilterValues returns a non-null dictionary.
                content.AddComponentParameter(51, "Datasource", _debtTypeFilterValues);
                content.AddComponentParameter(52, "Multiple", true);
                content.AddComponentParameter(53, "AllowClear", true);
                content.AddComponentParameter(54, "HideSearch", true);
                content.AddComponentParameter(55, "DropDownWidth", WidthMin.min_w_200px);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Two rows: the widget row, which receives the period as a cascading value, and the card
        /// holding the table.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(61);
            builder.AddComponentParameter(62, "Classes", new Enum[] { GridContainer.row, Gutter.g_5, Gutter.g_xl_10 });
            builder.AddComponentParameter(63, "ChildContent", (RenderFragment)(row =>
            {
                // Named cascading value, so widgets that ask for "PeriodFilter" get
                // FilterPeriodValue on each re-render.
                row.OpenComponent<CascadingValue<FilterPeriod>>(64);
                row.AddComponentParameter(65, "Name", "PeriodFilter");
                row.AddComponentParameter(66, "Value", FilterPeriodValue);
                row.AddComponentParameter(67, "ChildContent", (RenderFragment)BuildWidgets);
                row.CloseComponent();
            }));
            builder.CloseComponent();

            // The card's Id is reused below as the table's processing overlay container.
            builder.OpenComponent<Div>(89);
            builder.AddComponentParameter(90, "Classes", new Enum[] { FlexDirection.row, Gutter.g_5, Gutter.gx_xl_10 });
            builder.AddComponentParameter(91, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Div>(92);
                row.AddComponentParameter(93, "Classes", new Enum[] { Margin.mb_lg_10 });
                row.AddComponentParameter(94, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<Card>(95);
                    column.AddComponentParameter(96, "Id", "debts-plan-table-card");
                    column.AddComponentParameter(97, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<CardBody>(98);
                        card.AddComponentParameter(99, "ChildContent", (RenderFragment)BuildDatatable);
                        card.CloseComponent();
                    }));
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Three widget columns, each passed the DTO that SetWidgetData fills, with references
        /// captured so they can be blocked and unblocked.
        /// </summary>
        private void BuildWidgets(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(68);
            builder.AddComponentParameter(69, "Classes", new Enum[] { GridContainer.col_md_12, GridContainer.col_lg_12, GridContainer.col_xl_12, GridContainer.col_xxl_4, Margin.mb_xl_10 });
            builder.AddComponentParameter(70, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<StatisticsWidget5>(71);
                column.AddComponentParameter(72, "Data", StatisticsWidget5Data);
                column.AddComponentReferenceCapture(73, value => _statisticsWidget5 = (StatisticsWidget5)value);
                column.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(75);
            builder.AddComponentParameter(76, "Classes", new Enum[] { GridContainer.col_md_6, GridContainer.col_lg_6, GridContainer.col_xl_6, GridContainer.col_xxl_4, Margin.mb_md_5, Margin.mb_xl_10 });
            builder.AddComponentParameter(77, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<CardWidget26>(78);
                column.AddComponentParameter(79, "Data", CardWidget26Data);
                column.AddComponentReferenceCapture(80, value => _cardWidget26 = (CardWidget26)value);
                column.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(82);
            builder.AddComponentParameter(83, "Classes", new Enum[] { GridContainer.col_md_6, GridContainer.col_lg_6, GridContainer.col_xl_6, GridContainer.col_xxl_4, Margin.mb_5, Margin.mb_xl_10 });
            builder.AddComponentParameter(84, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<DebtsPieChartWidget>(85);
                // Passes the current PieRawData list, which SetWidgetData reassigns, so the widget
                // sees the new list on the next render.
                column.AddComponentParameter(86, "Data", PieRawData);
                column.AddComponentReferenceCapture(87, value => _debtsPieChartWidget = (DebtsPieChartWidget)value);
                column.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Server-side table loading from /debts/DebtsPlan, 25 rows per page, keyed by Id; its
        /// OnInit triggers the first widget fill.
        /// </summary>
        private void BuildDatatable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Datatable<DebtsDto>>(100);
            builder.AddComponentParameter(101, "DataUrl", "/debts/DebtsPlan");
            builder.AddComponentParameter(102, "ServerSide", true);
            // Counting the columns in the order BuildDatatableColumns declares them, index 7 is
            // DueDate, so rows sort by due date ascending by default.
            builder.AddComponentParameter(103, "Order", new OrderOptions[] { new OrderOptions { ColumnIndex = 7, Direction = OrderKind.asc } });
            builder.AddComponentParameter(104, "KeyFieldname", "Id");
            builder.AddComponentParameter(105, "PageLength", 25);
            // Shows the table's processing indicator over the card with this id.
            builder.AddComponentParameter(106, "ProcessingContainerId", "debts-plan-table-card");
            builder.AddComponentParameter(107, "MinHeight", "220px");
            // Fires OnTableInit, the first point where SetWidgetData can run.
            builder.AddComponentParameter(108, "OnInit", EventCallback.Factory.Create<Datatable<DebtsDto>>(this, OnTableInit));
            builder.AddComponentParameter(109, "ChildContent", (RenderFragment)BuildDatatableColumns);
            builder.AddComponentReferenceCapture(186, value => Datatable = (Datatable<DebtsDto>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Column order here sets the indexes used by the default sort, and each Data name must
        /// match a DebtsDto property.
        /// </summary>
        private void BuildDatatableColumns(RenderTreeBuilder builder)
        {
            // The description links to /debts/view with debtId from the row's DebtId and a fixed
            // status=2, the same URL the view menu action builds.
            builder.OpenComponent<LinkDataColumn>(110);
            builder.AddComponentParameter(111, "UrlLink", "/debts/view");
            builder.AddComponentParameter(112, "UrlFieldParams", new Dictionary<string, string> { { "debtId", "DebtId" } });
            builder.AddComponentParameter(113, "UrlStaticParams", new Dictionary<string, string> { { "status", "2" } });
            builder.AddComponentParameter(114, "Title", LocalResources.sDescription);
            builder.AddComponentParameter(115, "Data", "Description");
            builder.AddComponentParameter(116, "Significance", DataColumn.ColumnSignificance.high);
            builder.AddComponentParameter(117, "Width", 27);
            builder.CloseComponent();

            builder.OpenComponent<EnumDataColumn<DebtType>>(119);
            builder.AddComponentParameter(120, "Width", 15);
            builder.AddComponentParameter(121, "Title", LocalResources.sService);
            builder.AddComponentParameter(122, "Data", "Source");
            builder.CloseComponent();

            builder.OpenComponent<DataColumn>(124);
            builder.AddComponentParameter(125, "Title", LocalResources.sRegulation);
            builder.AddComponentParameter(126, "Data", "OnRegulation");
            builder.AddComponentParameter(127, "Width", 6);
            builder.AddComponentParameter(128, "ClassName", "dt-center");
            // For a real row, shows a success icon when OnRegulation is true and a neutral icon
            // otherwise; when there is no row, the raw data text is returned.
            builder.AddComponentParameter(129, "OnRender", new Func<DataColumn.RenderArgs, string>(arg =>
            {
                if (arg.Row != null)
                {
                    return (arg.Row as DebtsDto).OnRegulation
                        ? KTTheme.GetIcon("check-circle", "fs-1 text-success", "")
                        : KTTheme.GetIcon("minus-circle", "fs-1", "");
                }

                return arg.Data;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DataColumn>(131);
            builder.AddComponentParameter(132, "Title", LocalResources.sInstallmentNum);
            builder.AddComponentParameter(133, "Data", "InstallmentNum");
            builder.AddComponentParameter(134, "Significance", DataColumn.ColumnSignificance.high);
            builder.AddComponentParameter(135, "ClassName", "dt-right");
            builder.CloseComponent();

            builder.OpenComponent<CurrencyDataColumn>(137);
            builder.AddComponentParameter(138, "Title", LocalResources.sAmount);
            builder.AddComponentParameter(139, "Data", "Balance");
            builder.AddComponentParameter(140, "CurrencySymbol", "€");
            builder.AddComponentParameter(141, "Precision", 2);
            builder.AddComponentParameter(142, "Tooltip", LocalResources.sSubsidyTooltip);
            builder.AddComponentParameter(143, "TooltipKind", TooltipKind.icon);
            builder.AddComponentParameter(144, "Significance", DataColumn.ColumnSignificance.high);
            builder.AddComponentParameter(145, "ClassName", "dt-right");
            builder.AddComponentParameter(146, "CurrencyUrlTooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
            // The subsidy tooltip icon shows only on rows whose HasSubsidy is set.
            builder.AddComponentParameter(147, "TooltipVisible", new Func<DataColumn.RenderArgs, bool>(arg =>
                arg.Row != null && (arg.Row as DebtsDto).HasSubsidy));
            // The amount is clickable only when the row is not Paid or PaidByUser and has a
            // positive balance.
            builder.AddComponentParameter(148, "OnEnableClick", new Func<DataColumn.RenderArgs, bool>(arg =>
                arg.Row is DebtsDto debt &&
                !debt.Status.Equals(DebtInstallmentStatus.Paid) &&
                debt.Balance > 0 &&
                !debt.Status.Equals(DebtInstallmentStatus.PaidByUser)));
            // Rechecks the same condition as OnEnableClick before opening the payment wizard with
            // the row's source, description, balance, payment code and id.
            builder.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create<CurrencyDataColumn.LinkRenderArgs>(this, async (CurrencyDataColumn.LinkRenderArgs arg) =>
            {
                if (arg.Row is DebtsDto debt &&
                    !debt.Status.Equals(DebtInstallmentStatus.Paid) &&
                    debt.Balance > 0 &&
                    !debt.Status.Equals(DebtInstallmentStatus.PaidByUser))
                {
                    await _debtsPaymentsDialogWizard.Show(debt.Source, debt.Description, debt.Balance, debt.PaymentCode, debt.Id);
                }
            }));
            builder.CloseComponent();

            // EpsilonPay amount column, shown only when the tenant has EpsilonPay (loaded in
            // OnInitializedAsync).
            builder.OpenComponent<CurrencyDataColumn>(151);
            builder.AddComponentParameter(152, "Title", "EpsilonPay");
            builder.AddComponentParameter(153, "Data", "EPayAmount");
            builder.AddComponentParameter(154, "CurrencySymbol", "€");
            builder.AddComponentParameter(155, "Precision", 2);
            builder.AddComponentParameter(156, "Width", 10);
            builder.AddComponentParameter(157, "Significance", DataColumn.ColumnSignificance.high);
            builder.AddComponentParameter(158, "ClassName", "dt-right");
            builder.AddComponentParameter(159, "Visible", _hasEpsilonPay);
            builder.CloseComponent();

            // Hidden column that still carries PaymentCode in the table data.
            builder.OpenComponent<DataColumn>(161);
            builder.AddComponentParameter(162, "Title", LocalResources.sCode);
            builder.AddComponentParameter(163, "Data", "PaymentCode");
            builder.AddComponentParameter(164, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<DateDataColumn>(166);
            builder.AddComponentParameter(167, "Title", LocalResources.sDueDate);
            builder.AddComponentParameter(168, "Data", "DueDate");
            builder.AddComponentParameter(169, "Width", 10);
            builder.AddComponentParameter(170, "DateTimeFormat", "dd/MM/yyyy");
            builder.AddComponentParameter(171, "Significance", DataColumn.ColumnSignificance.high);
            builder.CloseComponent();

            builder.OpenComponent<EnumDataColumn<DebtInstallmentStatus>>(173);
            builder.AddComponentParameter(174, "Title", LocalResources.sStatus);
            builder.AddComponentParameter(175, "Width", 10);
            builder.AddComponentParameter(176, "Data", "Status");
            builder.AddComponentParameter(177, "Orderable", true);
            builder.AddComponentParameter(178, "BadgeColor", BadgeColor.light);
            // Badge colour from the row status: paid states are success, PendingExpiring warning,
            // Pending primary, Overdue danger, anything else light.
            builder.AddComponentParameter(179, "OnDynamicBadgeColor", new Func<BadgeColor, string, object, BadgeColor>((bcolor, data, row) =>
            {
                switch ((row as DebtsDto).Status)
                {
                    case DebtInstallmentStatus.Paid:
                        return BadgeColor.success;
                    case DebtInstallmentStatus.PaidByUser:
                        return BadgeColor.success;
                    case DebtInstallmentStatus.PaidByEpsilonPay:
                        return BadgeColor.success;
                    case DebtInstallmentStatus.PendingExpiring:
                        return BadgeColor.warning;
                    case DebtInstallmentStatus.Pending:
                        return BadgeColor.primary;
                    case DebtInstallmentStatus.Overdue:
                        return BadgeColor.danger;
                    default:
                        return BadgeColor.light;
                }
            }));
            builder.CloseComponent();

            // Per-row action menu; OnClick dispatches on the action string, so each string must
            // match an Action in the menu array below.
            builder.OpenComponent<ActionMenuDataColumn>(181);
            builder.AddComponentParameter(182, "Width", 3);
            builder.AddComponentParameter(183, "ClassName", "dt-right");
            builder.AddComponentParameter(184, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async (ActionMenuDataColumn.ActionMenuRenderArgs arg) =>
            {
                // EpsilonPay action opens the same payment wizard as clicking the amount.
                if (arg.MenuItem.Action == "EpsilonPay")
                {
                    if (arg.Row is DebtsDto debt)
                        await _debtsPaymentsDialogWizard.Show(debt.Source, debt.Description, debt.Balance, debt.PaymentCode, debt.Id);
                }
                else if (arg.MenuItem.Action == "copy")
                {
                    try
                    {
                        // Copies the payment code through the browser clipboard API; a JS failure
                        // is caught and shown as an error toast.
                        await JS.InvokeVoidAsync("navigator.clipboard.writeText", (arg.Row as DebtsDto).PaymentCode);
                        await Toast.ShowSuccess(LocalResources.sCopied);
                    }
                    catch (Exception ex)
                    {
                        await Toast.ShowError(ex.Message);
                    }
                }
                else if (arg.MenuItem.Action == "view")
                {
                    // Builds the same view URL as the description link, with debtId and status=2.
                    var debt = arg.Row as DebtsDto;
                    TenantState.NavigateTo($"/debts/view?debtId={debt.DebtId}&status=2");
                }
                else if (arg.MenuItem.Action == "markAsPaid")
                {
                    // Success toast only after MarkAsPaid has finished its PUT and both reloads;
                    // any failure becomes an error toast.
                    try
                    {
                        await MarkAsPaid((arg.Row as DebtsDto).Id);
                        await Toast.ShowSuccess(LocalResources.sObligationPaid);
                    }
                    catch (Exception ex)
                    {
                        await Toast.ShowError(ex.Message);
                    }
                }
                else if (arg.MenuItem.Action == "markAsUnPaid")
                {
                    try
                    {
                        // A disabled item is still clickable; ItemEnabled is false for Paid and
                        // PaidByEpsilonPay rows, so those get an info alert instead of the server
                        // call.
                        if (!arg.Enabled)
                        {
                            await Alert.ShowAlertInfo(LocalResources.sDiscardPaymentActionNotAllowed);
                            return;
                        }

                        await MarkAsUnPaid((arg.Row as DebtsDto).Id);
                        await Toast.ShowInfo(LocalResources.sPaymentDiscarded);
                    }
                    catch (Exception ex)
                    {
                        await Toast.ShowError(ex.Message);
                    }
                }
            }));
            // Menu definitions: ShouldRender decides whether an item appears for a row, and
            // ItemEnabled decides whether it is active. markAsUnPaid appears for rows whose status
            // is PaidByUser or PaidByEpsilonPay.
            builder.AddComponentParameter(185, "Actions", new ActionMenuDataColumn.ActionMenu[]
            {
                new ActionMenuDataColumn.ActionMenu
                {
                    // Shown only for unpaid rows with a positive balance; copy and view have no
                    // ShouldRender and appear on every row.
                    Action = "EpsilonPay",
                    Text = LocalResources.sPaymentWithEpsilonPay,
                    ShouldRender = arg => arg.Row != null &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.Paid &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.PaidByUser &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.PaidByEpsilonPay &&
                                          (arg.Row as DebtsDto).Balance > 0
                },
                new ActionMenuDataColumn.ActionMenu
                {
                    Action = "copy",
                    Text = LocalResources.sCopyPaymentCode
                },
                new ActionMenuDataColumn.ActionMenu
                {
                    Action = "view",
                    Text = LocalResources.sDisplayObligation
                },
                new ActionMenuDataColumn.ActionMenu
                {
                    Action = "markAsPaid",
                    Text = LocalResources.sObligationPaid,
                    ShouldRender = arg => arg.Row != null &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.Paid &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.PaidByUser &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.PaidByEpsilonPay
                },
                new ActionMenuDataColumn.ActionMenu
                {
                    Action = "markAsUnPaid",
                    Text = LocalResources.sDiscardPayment,
                    ShouldRender = arg => arg.Row != null &&
                                          (arg.Row as DebtsDto).Status != DebtInstallmentStatus.Paid &&
                                          (arg.Row as DebtsDto).Status == DebtInstallmentStatus.PaidByUser ||
                                          (arg.Row as DebtsDto).Status == DebtInstallmentStatus.PaidByEpsilonPay,
                    ItemEnabled = arg => arg.Row != null &&
                                         (arg.Row as DebtsDto).Status != DebtInstallmentStatus.Paid &&
                                         (arg.Row as DebtsDto).Status != DebtInstallmentStatus.PaidByEpsilonPay
                }
            });
            builder.CloseComponent();
        }

        #endregion
    }
}
