/*
 * Shows a card with a debt-total title, a two-option filter and a donut chart of e-bill amounts
 * per category, and fetches that data from the server. Data is loaded once with option 0 on
 * initialization, again when the filter changes, and again when RefreshPie is called, which reads
 * the filter's current selection. Every load goes through GetPieFilling. It blocks the card by its
 * Id while loading and refills the one shared _pieFilling list that the chart is bound to. A
 * version counter makes sure that only the newest load writes data into the chart.
 */
using Common.Libs.Extensions;
using Metronic.Components.ApexCharts;
using Metronic.Components.Forms;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;
using Common.Shared.Scrapers.Enums;
using Metronic.Components.Containers;
using Metronic.Components.Models;
using Microsoft.AspNetCore.Components.Web;

namespace QuateNor.Client.Widgets.Charts
{

	public partial class EBillsPieChartWidget : ApplicationComponent
	{
		#region HTML

		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			__builder.OpenComponent<Metronic.Components.Containers.Card>(0);
			// GetPieFilling blocks and releases the UI with this same Id string, so the two must
			// be changed together.
			__builder.AddComponentParameter(1, "Id", "e-bills-pieChart");
			__builder.AddComponentParameter(2, "FlushBorders", true);
			__builder.AddComponentParameter(3, "Classes", new System.Enum[] { Height.H_1_50 });
			__builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<Metronic.Components.Containers.CardHeader>(5);
				__builder2.AddComponentParameter(6, "Classes", new System.Enum[] { (Padding)797, (Display)8, (AlignItems)0, (Height)1, (MarginNegative)255 });
				__builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<Metronic.Components.Containers.CardTitle>(8);
					__builder3.AddComponentParameter(9, "Classes", new System.Enum[] { (Padding)135 });
					__builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
					{
						__builder4.AddContent(11, LocalResources.sTotalDebts);
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(12, "\r\n\t\t");
					__builder3.OpenComponent<Metronic.Components.Containers.CardToolbar>(13);
					__builder3.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
					{
						// The filter lists two items, keyed 0 and 1. Its change callback reloads
						// the chart, and its component reference is stored in _select2Filter for
						// RefreshPie.
						__Blazor.QuateNor.Client.Widgets.Charts.EBillsPieChartWidget.TypeInference.CreateSelect2_0<System.Collections.Generic.KeyValuePair<int, string>>(__builder4, 15, 16, 
#nullable restore
#line 33 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
             0

#line default
#line hidden
#nullable disable
						, 17, 
#nullable restore
#line 34 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                                       (Metronic.Enums.Width)39

#line default
#line hidden
#nullable disable
						, 18, 
#nullable restore
#line 35 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                                            Metronic.Enums.WidthMin.WidthMin35

#line default
#line hidden
#nullable disable
						, 19, 
#nullable restore
#line 36 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                  true

#line default
#line hidden
#nullable disable
						, 20, new Dictionary<int, string>
						{
							{ 0, LocalResources.sThisYear },
							{ 1, LocalResources.sAll }
						}
						, 21, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.KeyValuePair<int, string>>(this, 
#nullable restore
#line 38 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                                                                            async (itm) =>
            {
                // The callback awaits this task, so the re-render that follows the handler comes
                // only after the new data has been loaded.
                await Task.Run(async () =>
                {
                    // Key 0 loads with option 0 and any other key loads with option 1. The item
                    // list has only keys 0 and 1, so picking key 1 passes 1.
                    if (itm.Key == 0)
                        await GetPieFilling(0);
                    else
                        await GetPieFilling(1);
                });
            }

#line default
#line hidden
#nullable disable
						), 22, 
#nullable restore
#line 47 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                             (Select2<KeyValuePair<int, string>> __value) => _select2Filter = __value

#line default
#line hidden
#nullable disable
						);
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(23, "\r\n\t");
				__builder2.OpenComponent<Metronic.Components.Containers.CardBody>(24);
				__builder2.AddComponentParameter(25, "Classes", new System.Enum[] { (Display)8, (FlexDirection)4, (FlexAlign)0, (FlexGrow)1, (Padding)264, (Margin)267, (Padding)660, (Height)47, (JustifyContent)3, (MarginNegative)131 });
				__builder2.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<Metronic.Components.ApexCharts.PieChart>(27);
					// The chart gets the _pieFilling list itself, which GetPieFilling clears and
					// then refills in place.
					__builder3.AddComponentParameter(28, "Data", 
#nullable restore
#line 51 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                      _pieFilling

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(29, "ContainerClasses", new System.Enum[] { (Margin)144, (Margin)268 });
					__builder3.AddComponentParameter(30, "UseDonutMode", true);
					__builder3.AddComponentParameter(31, "TotalText", 
#nullable restore
#line 52 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                                               LocalResources.sTotal

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(32, "ChartWidth", 
#nullable restore
#line 53 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                 "300"

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(33, "ChartHeight", 
#nullable restore
#line 54 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                   "455"

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(34, "ItemMarginHorizontal", 
#nullable restore
#line 55 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                             20

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(35, "ItemMarginVertical", 
#nullable restore
#line 56 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                           5

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(36, "LegendOffsetY", 
#nullable restore
#line 57 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                         -50

#line default
#line hidden
#nullable disable
					);
					// With EndAngle 90, the chart spans 180 degrees, from -90 to 90.
					__builder3.AddComponentParameter(37, "StartAngle", 
#nullable restore
#line 58 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                     -90

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(38, "EndAngle", 
#nullable restore
#line 59 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                   90

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(39, "LegendWidth", 
#nullable restore
#line 60 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                       250

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(40, "LabelOffsetY", 
#nullable restore
#line 61 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                        15

#line default
#line hidden
#nullable disable
					);
					__builder3.AddComponentParameter(41, "ValueOffsetY", 
#nullable restore
#line 62 "/Source/Clarity.Client.Components/Widgets/Charts/EBillsPieChartWidget.razor"
                        30

#line default
#line hidden
#nullable disable
					);
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
			}
			));
			__builder.CloseComponent();
		}

		#endregion

		/// <summary>
		/// The reference is assigned while rendering, so it stays null until the first render;
		/// RefreshPie relies on it being set by then.
		/// </summary>
		private Select2<KeyValuePair<int, string>>? _select2Filter { get; set; }

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
			// Option 0 is the key of the filter's first item, so the first load matches that item.
			await GetPieFilling(0);
		}
		private async Task GetPieFilling(int selectedFilterOption)
		{
			// Interlocked.Increment returns the new count, which becomes this call's ticket. For
			// example, the initial load gets 1 and a filter change made while it runs gets 2. When
			// load 1's response arrives, 1 differs from 2, so it is dropped.
			var version = Interlocked.Increment(ref _fillingVersion);
			// The UI is blocked before the try block. If Block throws, the finally block does not
			// run and Release is never attempted.
			await BlockUI.Block("e-bills-pieChart");

			try
			{
				// The list is cleared before the request is awaited, so the chart can briefly be
				// empty while loading. A stale call that returns early also leaves whatever the
				// newer call has written.
				_pieFilling.Clear();

				// The chosen option is sent as the filterOptions query value. The response is
				// null-tolerant, as the next check shows.
				var response = await Http.GetModel<List<EbillsPieChartDto>>($"ebills/pie-chart?filterOptions={selectedFilterOption}");
				// Only the latest call fills the chart, so the answer of an earlier filter that
				// arrives late is dropped.
				if (version != Volatile.Read(ref _fillingVersion)) return;

				// A null or empty response adds nothing, so after the clear above the chart is
				// left with no slices.
				if (response?.Any() == true)
				{
					foreach (var item in response)
					{
						// Each DTO becomes one slice. The slice is labelled with the category's
						// display name, sized by TotalAmount cast to double, and colored by
						// GetColorFromCategory.
						_pieFilling.Add(new PieData()
						{
							Name = item.Category.GetDisplayName(),
							Data = (double)item.TotalAmount,
							Color = GetColorFromCategory(item.Category)
						});
					}
				}
			}
			finally
			{
				// Release runs whether or not the request and the mapping throw.
				await BlockUI.Release("e-bills-pieChart");
			}
		}

		/// <summary>
		/// This is public, so code outside the component can reload the chart with whatever option
		/// the filter currently shows.
		/// </summary>
		public async Task RefreshPie()
		{
			// This awaits the selected-item task, and it throws
			// if the Select2 reference or its selected item is still null.
			await GetPieFilling((await _select2Filter!.GetSelectedItem()!).Key);
			// A re-render is requested explicitly so the refilled _pieFilling is drawn; this call
			// does not go through an event callback.
			StateHasChanged();
		}

		/// <summary>
		/// The list is created once and reused for the component's lifetime, and only GetPieFilling
		/// changes it.
		/// </summary>
		private List<PieData> _pieFilling = new List<PieData>();
		/// <summary>
		/// This counter is read with Volatile and changed with Interlocked because loads can run
		/// inside Task.Run.
		/// </summary>
		private int _fillingVersion;

		/// <summary>
		/// Several categories share a color. Water, LocalAuthoritiesArnona and Insurance all map to
		/// Warning, and GarbageCollection, Phone, Cable and InternetServices all map to
		/// ChartColor2. Any category not listed falls back to Primary.
		/// </summary>
		private KTColor GetColorFromCategory(ContractType category) 
		{
			return category switch
			{
				ContractType.Electricity => KTColor.ChartColor1,
				ContractType.Gas => KTColor.Info,
				ContractType.Oil => KTColor.Success,
				ContractType.GarbageCollection => KTColor.ChartColor2,
				ContractType.Water => KTColor.Warning,
				ContractType.LocalAuthoritiesArnona => KTColor.Warning,
				ContractType.Phone => KTColor.ChartColor2,
				ContractType.Cable => KTColor.ChartColor2,
				ContractType.InternetServices => KTColor.ChartColor2,
				ContractType.Insurance => KTColor.Warning,
				ContractType.Unknown => (KTColor)11,
				_ => KTColor.Primary,
			};
		}

	}

}
