using Common.Libs.Extensions;
using Metronic.Components.Models;
using System.Globalization;
using System.Net.Http.Json;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Charts;

public partial class ChartsWidget20
{
	/// <summary>
	/// Holds the category last passed to UpdateData so RefreshData can reload the same filter; it
	/// is "0" after initialization.
	/// </summary>
	private string _selectedFilter;
	private List<LineChartData> _data = [];
	private int _updateVersion;
	private List<string> _columnNames { get; set; } = [];

	private Dictionary<int,string> FilterData = new();

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		// The block is released in finally, so a failed request still unlocks the card.
		await BlockUI.Block("Dashboard-ChartWidget20");
		try
		{
			SetColumnNames();
			await GetChartFilterData();
			// Initial load uses category "0", the value shown while no category is selected.
			await UpdateData("0");
		}
		finally
		{
			await BlockUI.Release("Dashboard-ChartWidget20");
		}
	}
	private async Task UpdateData(string categoryFilter)
	{
		_selectedFilter = categoryFilter;
		// The list is cleared and refilled in place rather than replaced; a null response leaves
		// the chart empty. Only the latest call refills it, so the answer of an earlier category
		// that arrives late is dropped.
		var version = Interlocked.Increment(ref _updateVersion);
		_data.Clear();
		var result = await Http.GetModel<List<LineChartData>>($"dashboard/ChartWidget20?category={categoryFilter}") ?? [];
		if (version != Volatile.Read(ref _updateVersion)) return;
		_data.AddRange(result);
	}

	private async Task GetChartFilterData()
	{

		var data = await Http.GetModel<Dictionary<int, string>>("dashboard/debtCategories-filter");

		FilterData = data ?? new Dictionary<int, string>();
	}
	void SetColumnNames()
	{
		// Get the current culture's date-time format
		var dateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
		// Month indexes run 1 to 12, giving one abbreviated name per monthly value in each series.
		for (int i = 1; i <= 12; i++)
		{
			var _ = dateFormat.GetMonthName(i); // Full month name
			var monthName = dateFormat.GetAbbreviatedMonthName(i); // Abbreviated month name
			_columnNames.Add(monthName);
		}
	}
	public async Task RefreshData() {
		await UpdateData(_selectedFilter);
		await InvokeAsync(StateHasChanged);
	}

}
