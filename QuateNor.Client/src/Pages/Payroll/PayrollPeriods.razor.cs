/*
 * Loads the payroll periods page for the active taxpayer and feeds its filter menu and datatable.
 * Initialization sets the breadcrumb sync type, then blocks the "payroll-fmenu" element while the
 * year and period filter dictionaries are fetched one after the other. Applying or resetting the
 * filter menu hands its current filters to the datatable's search; resetting empties them first.
 */
using System.Threading.Tasks;
using Metronic.Components.Forms;
using QuateNor.Shared.Resources;
using Common.Libs.Extensions;
using Microsoft.AspNetCore.Components.Routing;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.AccServices.DataTransferObjects.Taxpayer;
using Metronic.Components.Menu;
using Common.Localization;
using Microsoft.AspNetCore.Components;
using Metronic.Components.Containers;
using Metronic.Enums;
using Metronic.Layout.Content;
using Metronic.Layout.Models;
using System.Collections.Generic;
using System.Text.Json;

namespace QuateNor.Client.Pages.Payroll
{
    public partial class PayrollPeriods : ActiveTaxpayerPage
    {
        Datatable<TaxpayerPayrollTableDto> Datatable { get; set; }
        FilterMenu FilterMenu { get; set; }
        /// <summary>
        /// Year filter options keyed by int with their display text; this stays null until a
        /// non-null response arrives.
        /// </summary>
        Dictionary<int, string> _yearFilterValues;
        Dictionary<int, string> _periodFilterValues;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            BreadcrumbSyncType = SyncType.TP_SYNC_TA_PAYROLL;
        }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The finally block releases this block even when a fetch throws, and the catch
            // rethrows so the error still propagates.
            await BlockUI.Block("payroll-fmenu");
            try
            {
                await GetYearsFilter();
                await GetPeriodsFilter();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                await BlockUI.Release("payroll-fmenu");
            }
        }

        async Task OnResetFilter(FilterMenu fmenu)
        {
            // Clearing before the search makes a reset run an unfiltered search.
            fmenu.Filters.Clear();
            await ApplyFilterAndSearch(fmenu);
        }

        async Task OnApplyFilter(FilterMenu fmenu)
        {
            await ApplyFilterAndSearch(fmenu);
        }

        async Task ApplyFilterAndSearch(FilterMenu fmenu)
        {
            await Datatable.SearchTable(null, fmenu.Filters);
        }

        async Task GetYearsFilter()
        {
            var data = await Http.GetModel<Dictionary<int, string>>("payroll/year-filter");
            // A null response keeps whatever value the field already had.
            if (data != null)
            {
                _yearFilterValues = data;
            }
        }
        async Task GetPeriodsFilter()
        {
            // period
            var data = await Http.GetModel<Dictionary<int, string>>("payroll/hrmPeriod-filter");
            if (data != null)
            {
                _periodFilterValues = data;
            }
        }
    }
}
