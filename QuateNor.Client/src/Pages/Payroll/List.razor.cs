using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Enums;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Payroll;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Payroll;

/// <summary>
/// The list of employees.
/// </summary>
public partial class List : ActiveTaxpayerPage
{
    #region Properties

    /// <summary>
    /// The employees data table.
    /// </summary>
    private Datatable<EmployeeListDto> Datatable { get; set; }

    /// <summary>
    /// The filter menu.
    /// </summary>
    private FilterMenu FilterMenu { get; set; }

    /// <summary>
    /// The search input.
    /// </summary>
    private Search SearchInput { get; set; }
    
    /// <summary>
    /// The branch Filter values.
    /// </summary>
    private Dictionary<int, string> _branchFilter = new();

    #endregion

    #region Page Events

    /// <summary>
    /// The component initialized event.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        BreadcrumbSyncType = SyncType.RegisterPayroll;
        RefreshSyncType = new[] {SyncType.RegisterPayroll};
    }

    /// <inheritdoc />
    protected override async Task OnRefresh(SyncType syncType, bool allSyncsCompleted)
    {
        await base.OnRefresh(syncType, allSyncsCompleted);
        // The table reloads after every refresh the base page reports, keeping rows current once
        // payroll registration syncs.
        await Datatable.Reload();
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Without social-insurance registration the user is sent to the setup page, but the branch
        // list is still requested afterwards.
        if (!await TenantState.HasIka)
        {
            TenantState.NavigateTo("payroll/start");
        }

        await GetBranchFilterValues();
    }

    private async Task GetBranchFilterValues()
    {
        // GET /payroll/branch-filter.

        var model = await Http.GetModel<Dictionary<int, string>>("payroll/branch-filter");

        // The branch list keeps its empty default when the response is null or empty, so the
        // filter dropdown never receives null.
        if (model?.Any() == true)
        {
            _branchFilter = model;
        }
    }

    #endregion

    #region Filter Events

    /// <summary>
    /// On reset filter event.
    /// </summary>
    /// <param name="fmenu">The filter menu.</param>
    private async Task OnResetFilter(FilterMenu fmenu)
    {
        fmenu.Filters.Clear();
        // Resetting restores the status filter to "0", matching the status column's initial search
        // and the dropdown's default, so the filter button shows its neutral color again.
        fmenu.Filters.Add("status","0");
        await ApplyFilterAndSearch(fmenu, SearchInput);
    }

    /// <summary>
    /// On apply filter event.
    /// </summary>
    /// <param name="fmenu">The filter menu.</param>
    private async Task OnApplyFilter(FilterMenu fmenu)
    {
        await ApplyFilterAndSearch(fmenu, SearchInput);
    }

    /// <summary>
    /// Apply filter and search input.
    /// </summary>
    /// <param name="fmenu">The filter menu.</param>
    /// <param name="search">The search component.</param>
    private async Task ApplyFilterAndSearch(FilterMenu fmenu, Search search)
    {
        // The search text and menu filters are always sent together, so applying one never drops
        // the other.
        await Datatable.SearchTable(search.InputValue, fmenu.Filters);
    }

    #endregion
}
