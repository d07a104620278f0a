/*
 * Runs the debts list page for the active taxpayer. On startup it fetches the debt-type filter
 * options while the filter menu is blocked. After that, applying or resetting the filter menu
 * re-runs the datatable search with the menu's current filters.
 */
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using System.Text.Json;
using QuateNor.Shared.Models.Debts;
using Common.Libs.Extensions;

namespace QuateNor.Client.Pages.Debts;

[Route("/debts/list")]
public partial class List: ActiveTaxpayerPage
{
    private Datatable<DebtsListDto>? DebtsListTbl { get; set; }

    /// <summary>
    /// Declared non-null but holds null until the fetch returns a non-null dictionary, and stays
    /// null if it never does.
    /// </summary>
    private Dictionary<int, string> _debtTypeFilterValues = null!;
    private FilterMenu? FilterMenuRef { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        BreadcrumbSyncType = SyncType.Debts;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await GetDebtTypeFilterValues();
    }

    private async Task OnResetFilter(FilterMenu fmenu)
    {
        fmenu.Filters.Clear();
        // The filter key is the lowercased property name, "status".
        fmenu.Filters.Add(nameof(DebtsListDto.Status).ToLower(), "2");
        await ApplyFilterAndSearch(fmenu);
    }

    private async Task OnApplyFilter(FilterMenu fmenu)
    {
        await ApplyFilterAndSearch(fmenu);
    }

    private async Task ApplyFilterAndSearch(FilterMenu fmenu)
    {
        // Assumes the datatable reference is already bound when a filter event fires.
        await DebtsListTbl!.SearchTable(filters: fmenu.Filters);
    }

    private async Task GetDebtTypeFilterValues()
    {
        await BlockUI.Block("debts-list-fmenu");

        try
        {
            var values = await Http.GetModel<Dictionary<int, string>>("debts/debtTypes-filter");
            if (values is not null)
                _debtTypeFilterValues = values;
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // Sits in finally so the filter menu is unblocked even when the request throws.
            await BlockUI.Release("debts-list-fmenu");
        }
    }
}
