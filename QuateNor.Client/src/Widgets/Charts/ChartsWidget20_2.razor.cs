/*
 * Fills the chart with two fixed series of twelve monthly values, set against a fixed list of
 * twelve month labels, while the UI block keyed "Chart-Widget-20" covers the widget during
 * initialization.
 */
using System.Net.Http.Json;
using Common.Libs.Extensions;
using Metronic.Components.Models;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Charts;

public partial class ChartsWidget20_2
{
	private List<LineChartData> _data = [];
	/// <summary>
	/// Each series' Data lines up with these labels by position, so it needs twelve entries, one
	/// per label.
	/// </summary>
	private List<string> _columnNames = ["Ιαν", "Φεβ", "Μάρ", "Απρ", "Μάι", "Ιούν", "Ιούλ", "Αύγ", "Σεπ", "Οκτ", "Νοέ", "Δεκ"];

	

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await BlockUI.Block("Chart-Widget-20");
		try
		{

			_data.Add(new LineChartData()
			{
				Name = "Πληρωμές", Color = Metronic.Enums.KTColor.Success,
				Data = [12, 23, 3, 122, 23, 5, 3, 54, 43, 11, 33, 22]
			});
			_data.Add(new LineChartData()
			{
				Name = "Οφειλές", Color = Metronic.Enums.KTColor.Danger,
				Data = [22, 33, 13, 22, 123, 25, 13, 154, 143, 111, 55, 66]
			});
		}
		finally
		{
			// Runs in finally so the block is lifted even if adding a series throws.
			await BlockUI.Release("Chart-Widget-20");
		}
	}
}
