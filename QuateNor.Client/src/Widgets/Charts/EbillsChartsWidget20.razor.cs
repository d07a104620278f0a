/*
 * Renders a card with a line chart fed from the ebills/ChartWidget20 endpoint and a toolbar
 * dropdown whose options come from ebills/supplier-category-filter. On initialization the card is
 * blocked and twelve month labels are built from the current culture. Next the filter options,
 * then the unfiltered chart data, are fetched, and the block is released even if a step throws.
 * Selecting or clearing an option reloads the chart through UpdateData, and RefreshEbillsChart
 * reloads it with the option currently selected. UpdateData refills one shared list that the chart
 * receives as its Data parameter.
 */
using Common.Libs.Extensions;
using Metronic.Components.ApexCharts;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Models;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Globalization;
using System.Text.Json;
using QuateNor.Client.Components;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Charts;
public class EbillsChartsWidget20 : ApplicationComponent {
  private List<LineChartData> _data = new List<LineChartData>();
  /// <summary>
  /// Incremented by each UpdateData call; a call whose number is no longer the latest when its
  /// response arrives discards that response.
  /// </summary>
  private int _updateVersion;
  /// <summary>
  /// Maps option key to label; it is replaced wholesale by GetChartFilterData, so the dropdown
  /// receives the new dictionary on the next render.
  /// </summary>
  private Dictionary<int, string> FilterData = new Dictionary<int, string>();
  List<string> _columnNames { get; set; } = new List<string>();
  /// <summary>
  /// Set by the reference capture during rendering; RefreshEbillsChart reads the selection through
  /// it, so it needs the first render to have run.
  /// </summary>
  private Select2<KeyValuePair<int,string>> _select2Filter { get; set; }

  protected override void BuildRenderTree(RenderTreeBuilder builder) {
    builder.OpenComponent<Card>(0);
    builder.AddComponentParameter(1, "Id", "Ebills-ChartWidget20");
    builder.AddComponentParameter(2, "FlushBorders", true);
    builder.AddComponentParameter(3, "Classes", new Enum[] { Height.h_500px });
    builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder => {
      cardBuilder.OpenComponent<CardHeader>(5);
      cardBuilder.AddComponentParameter(6, "Classes", new Enum[] { Padding.py_5 });
      cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(headerBuilder => {
        headerBuilder.OpenComponent<CardTitle>(8);
        headerBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(titleBuilder => {
          titleBuilder.AddContent(10, LocalResources.sEbillsChartsWidget20Title);
        }));
        headerBuilder.CloseComponent();
        headerBuilder.OpenComponent<CardToolbar>(11);
        headerBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(toolbarBuilder => {
          toolbarBuilder.OpenComponent<Select2<KeyValuePair<int, string>>>(13);
          toolbarBuilder.AddComponentParameter(14, "Label", null);
          toolbarBuilder.AddComponentParameter(15, "Width", Width.w_200px);
          toolbarBuilder.AddComponentParameter(16, "WidthMin", WidthMin.min_w_150px);
          toolbarBuilder.AddComponentParameter(17, "AllowClear", true);
          toolbarBuilder.AddComponentParameter(18, "HideSearch", true);
          toolbarBuilder.AddComponentParameter(19, "Placeholder", LocalResources.sAll);
          // A cleared selection arrives with a null Value and becomes a null filter, which the
          // placeholder labels as all. Because the callback is bound to this component, the widget
          // re-renders after the awaited reload completes.
          toolbarBuilder.AddComponentParameter(20, "OnChange", EventCallback.Factory.Create<KeyValuePair<int, string>>(this, async itm => {
            await Task.Run(async () => {
              await UpdateData(itm.Value is null ? null : itm.Key);
            });
          }));
          toolbarBuilder.AddComponentParameter(21, "Data", FilterData);
          toolbarBuilder.AddComponentReferenceCapture(22, value => _select2Filter = (Select2<KeyValuePair<int, string>>)value);
          toolbarBuilder.CloseComponent();
        }));
        headerBuilder.CloseComponent();
      }));
      cardBuilder.CloseComponent();

      cardBuilder.OpenComponent<CardBody>(23);
      cardBuilder.AddComponentParameter(24, "Classes", new Enum[] { Display.d_flex, Padding.pb_0, Padding.px_0, Padding.pt_1, FlexDirection.flex_column, Height.h_400px, JustifyContent.justify_content_between });
      cardBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(bodyBuilder => {
        bodyBuilder.OpenComponent<LineChart>(26);
        bodyBuilder.AddComponentParameter(27, "Id", "Ebills-IndexChart");
        bodyBuilder.AddComponentParameter(28, "Data", _data);
        bodyBuilder.AddComponentParameter(29, "ColumnNames", _columnNames);
        bodyBuilder.AddComponentParameter(30, "ColumnWidth", 60);
        bodyBuilder.AddComponentParameter(31, "Classes", new Enum[] { HeightMin.min_h_auto, Height.h_auto, Padding.ps_4, Padding.pe_6 });
        bodyBuilder.CloseComponent();
      }));
      cardBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }

  protected override async Task OnInitializedAsync() { 
    await base.OnInitializedAsync();
    // The id matches the card's Id, so the overlay covers this card until the finally block
    // releases it.
    await BlockUI.Block("Ebills-ChartWidget20");
    try {
      // The labels are appended to the list, so a second call would double them; it runs once,
      // here.
      SetColumnNames();
      await GetChartFilterData();
      await UpdateData(null);

    }
    finally {
      await BlockUI.Release("Ebills-ChartWidget20");
    }
  }

  public async Task RefreshEbillsChart() {
    // The selection is read back from the dropdown rather than kept in a field, so the reload uses
    // whatever the dropdown shows; a null Value means no filter.
    var filter = await _select2Filter.GetSelectedItem();
    await UpdateData(filter.Value is not null ? filter.Key : null);
    // No event callback triggers a re-render on this path, so StateHasChanged pushes the refilled
    // list to the chart.
    StateHasChanged();
  }
  
  private async Task UpdateData(int? filterOptions) {
    // The list is cleared and refilled in place, so the chart keeps the same list instance. A
    // failed or null response leaves the chart empty. Only the latest call refills it, so the
    // answer of an earlier filter that arrives late is dropped.
    var version = Interlocked.Increment(ref _updateVersion);
    _data.Clear();
    // The filter is interpolated directly: key 3 gives ebills/ChartWidget20?filterOptions=3, while
    // null gives ebills/ChartWidget20?filterOptions= with an empty value.
    var result = await Http.GetModel<List<LineChartData>>($"ebills/ChartWidget20?filterOptions={filterOptions}")??new List<LineChartData>();
    if (version != Volatile.Read(ref _updateVersion)) return;
    _data.AddRange(result);
  }

  private async Task GetChartFilterData() {
    // A null response becomes an empty dictionary, leaving the dropdown with no options.
    FilterData = await Http.GetModel<Dictionary<int, string>>("ebills/supplier-category-filter")??new Dictionary<int, string>();

  }
  private void SetColumnNames() {
    var dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
    // Months run from 1 to 12 because GetAbbreviatedMonthName is one-based; under en-US this
    // yields Jan through Dec as the chart's twelve columns.
    for (int i = 1; i <= 12; i++)
    {
      var abbreviatedMonthName = dateFormatInfo.GetAbbreviatedMonthName(i);
      _columnNames.Add(abbreviatedMonthName);
    }
  }
}
