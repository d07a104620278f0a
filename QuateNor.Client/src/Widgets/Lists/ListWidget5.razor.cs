/*
 * Shows a dashboard card with a timeline of entries loaded from the dashboard/ListWidget5
 * endpoint. Each entry shows a label, a clickable title and a subtitle. OnInitializedAsync loads
 * the list through GetWidgetData, which blocks the element keyed ListWidget5 during the request
 * and releases it afterwards. RefreshData repeats that load and then asks for a re-render.
 * Clicking a title either opens a document details dialog for the entry's Id or navigates to the
 * payroll periods page. The wait dialog and tax documents wizard are captured into fields and
 * passed to the details dialog, so all three work with the same instances.
 */
using System.Text.Json;
using Common.Libs.Extensions;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using QuateNor.Client.Widgets.Dialogs.TaxFormsLibrary;
using QuateNor.Shared.Models.Dashboard;

namespace QuateNor.Client.Widgets.Lists;

public class ListWidget5 : Components.ApplicationComponent
{
	/// <summary>
	/// Starts empty and is replaced as a whole by each load. An empty list renders the card with no
	/// timeline items.
	/// </summary>
	public List<ListWidget5Dto> Data { get; set; } = new();
	private DocDetailsDialog _docDetailsDialogRef = default!;
	private PleaseWaitDialog _uploadWaitDialog = default!;
	private TaxDocumentsWizard _taxDocumentsWizard = default!;
	
	/// <summary>
	/// Each integer passed to the builder is a sequence number that Blazor uses to match frames
	/// between renders. Keep every number fixed to its place in the code, unique, and increasing
	/// through the method whenever markup is added or moved.
	/// </summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<Card>(0);
		// The same string is passed to BlockUI.Block and BlockUI.Release below, so all of them
		// must be kept matching.
		__builder.AddComponentParameter(1, "Id", "ListWidget5");
		__builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.OpenComponent<CardHeader>(3);
			__builder2.AddComponentParameter(4, "Classes", new global::System.Enum[] { global::Metronic.Enums.AlignItems.Center, global::Metronic.Enums.BorderThickness.One });
			__builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
				__builder3.OpenComponent<CardTitle>(6);
				__builder3.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
					__builder4.OpenComponent<global::Metronic.Components.Containers.CardTitle>(8);
					__builder4.AddComponentParameter(9, "Classes", new global::System.Enum[] { global::Metronic.Enums.FontWeight.Bold, global::Metronic.Enums.TextColor.DarkerGray });
					__builder4.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
						__builder5.AddContent(11, global::QuateNor.Shared.Resources.LocalResources.sMyAccountant);
					}
					));
					__builder4.CloseComponent();
				}
				));
				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(12, "\r\n\t");
			__builder2.OpenComponent<CardBody>(13);
			__builder2.AddComponentParameter(14, "Classes", new global::System.Enum[] { global::Metronic.Enums.Padding.px0 });
			__builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
				__builder3.OpenComponent<VerticalScroller>(16);
				__builder3.AddComponentParameter(17, "HoverScroll", false);
				__builder3.AddComponentParameter(18, "Height", global::Metronic.Enums.Height._H390);
				__builder3.AddComponentParameter(19, "Classes", new global::System.Enum[] { global::Metronic.Enums.Padding.ps6, global::Metronic.Enums.MarginNegative.MeNegative6 });
				__builder3.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
					__builder4.OpenComponent<Div>(21);
					__builder4.AddComponentParameter(22, "ExtraClasses", "timeline-label");
					__builder4.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
						// Renders one timeline item per entry, in list order. The foreach variable
						// is fresh on each pass, so each item's lambdas, including the click
						// handler, act on their own entry.
						foreach (var item in Data){
							__builder5.OpenComponent<Div>(24);
							__builder5.AddComponentParameter(25, "ExtraClasses", "timeline-item");
							__builder5.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
								__builder6.OpenComponent<Div>(27);
								__builder6.AddComponentParameter(28, "Classes", new global::System.Enum[] { global::Metronic.Enums.TextColor.DarkerGray, global::Metronic.Enums.FontSize.TextSmall });
								__builder6.AddComponentParameter(29, "ExtraClasses", "timeline-label");
								__builder6.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
									__builder7.AddContent(31, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(item.Label));
								}
								));
								__builder6.CloseComponent();
								__builder6.AddMarkupContent(32, "\r\n\t\t\t\t\t\t");
								__builder6.OpenComponent<Metronic.Components.Containers.Div>(33);
								__builder6.AddComponentParameter(34, "ExtraClasses", "timeline-badge");
								__builder6.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
									__builder7.AddMarkupContent(36, "<i class=\"fa fa-genderless text-primary fs-1\"></i>");
								}
								));
								__builder6.CloseComponent();
								__builder6.AddMarkupContent(37, "\r\n\t\t\t\t\t\t");
								__builder6.OpenComponent<Metronic.Components.Containers.Div>(38);
								__builder6.AddComponentParameter(39, "Classes", new global::System.Enum[] { global::Metronic.Enums.Display.Block, global::Metronic.Enums.FlexDirection.Row });
								__builder6.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
									__builder7.OpenComponent<Metronic.Components.Forms.UrlLink>(41);
									__builder7.AddComponentParameter(42, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () =>
								{
									// Entries flagged IsPayroll go to the payroll periods page.
									// Every other entry opens the details dialog for its Id, and
									// the callback completes only after Show returns.
									if (!item.IsPayroll)
										await _docDetailsDialogRef.Show(item.Id);
									else
										TenantState.NavigateTo("/payroll/payrollperiods");
								}));
									__builder7.AddComponentParameter(43, "Classes", new global::System.Enum[] { global::Metronic.Enums.TextColor.DarkerGray, global::Metronic.Enums.FontSize.TextNormal, global::Metronic.Enums.TextColor.PrimaryHover, global::Metronic.Enums.Padding.pb4, global::Metronic.Enums.Display.InlineBlock });
									__builder7.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
										__builder8.AddContent(45, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(item.Title));
									}
									));
									__builder7.CloseComponent();
									__builder7.AddMarkupContent(46, "\r\n\t\t\t\t\t\t\t");
									__builder7.OpenComponent<Metronic.Components.Typography.Span>(47);
									__builder7.AddComponentParameter(48, "Classes", new global::System.Enum[] { global::Metronic.Enums.TextColor.SuccessHover, global::Metronic.Enums.Padding.pb4 });
									__builder7.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
										__builder8.AddContent(50, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(item.Subtitle));
									}
									));
									__builder7.CloseComponent();
								}
								));
								__builder6.CloseComponent();
							}
							));
							__builder5.CloseComponent();
						}
					}
					));
					__builder4.CloseComponent();
				}
				));
				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(51, "\r\n\r\n");
		__builder.OpenComponent<PleaseWaitDialog>(52);
		__builder.AddComponentParameter(53, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::QuateNor.Shared.Resources.LocalResources.sDownloadDocumentWaitMessage));
		// Reference captures assign the field once the component instance exists. Until then the
		// field keeps its default value despite the default! initializer.
		__builder.AddComponentReferenceCapture(54, (__value) => {
 _uploadWaitDialog = (PleaseWaitDialog)__value;
		}
		);
		__builder.CloseComponent();
		__builder.AddMarkupContent(55, "\r\n");
		__builder.OpenComponent<TaxDocumentsWizard>(56);
		__builder.AddComponentReferenceCapture(57, (__value) => {
 _taxDocumentsWizard = (TaxDocumentsWizard)__value;
		}
		);
		__builder.CloseComponent();
		__builder.AddMarkupContent(58, "\r\n");
		__builder.OpenComponent<DocDetailsDialog>(59);
		// Passes the fields captured above, so the details dialog uses the same wizard and wait
		// dialog instances that this component renders.
		__builder.AddComponentParameter(60, "TaxDocumentsWizard", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TaxDocumentsWizard>(_taxDocumentsWizard));
		__builder.AddComponentParameter(61, "UploadWaitDialog", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PleaseWaitDialog>(_uploadWaitDialog));
		__builder.AddComponentReferenceCapture(62, (__value) => {
 _docDetailsDialogRef = (DocDetailsDialog)__value;
		}
		);
		__builder.CloseComponent();
	}
	
	/// <summary>
	/// Blazor renders once when this method first yields, with Data still empty. It renders again
	/// after the method completes, showing the fetched list.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await GetWidgetData();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);
		// Runs on the first render only, using the same key as the card's Id. Later renders skip
		// it.
		if (firstRender)
			await BlockUI.Block("ListWidget5");
	}

	private async Task GetWidgetData()
	{
		// The block comes before the request. The finally releases the block even when GetModel
		// throws, and the exception still reaches the caller: OnInitializedAsync or RefreshData.
		await BlockUI.Block("ListWidget5");
		try
		{
			// A null result is replaced by an empty list, so the foreach in BuildRenderTree never
			// meets a null Data.
			Data = await Http.GetModel<List<ListWidget5Dto>>("dashboard/ListWidget5") ?? new List<ListWidget5Dto>();
		}
		finally
		{
			await BlockUI.Release("ListWidget5");
		}
	}

	/// <summary>
	/// Lets other code reload the list on demand. It re-fetches through the same block and release
	/// path as initialization, and errors from the request reach whoever awaits this.
	/// </summary>
	public async Task RefreshData()
	{
		await GetWidgetData();
		// InvokeAsync runs StateHasChanged on the renderer's dispatcher, so RefreshData can be
		// called from code that is not already running there.
		await InvokeAsync(StateHasChanged);
	}
}
