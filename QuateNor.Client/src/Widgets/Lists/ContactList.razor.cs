/*
 * Renders a two-column contact view, with a selectable list on the left and a pane on the right
 * that shows the item picked in that list. The list is a single-select Datatable that draws each
 * row as a symbol, a title and a subtitle, taken from the fields named by the parameters.
 * Selecting a row stores it in SelectedItem, blocks the pane, runs the host's load callback under
 * a fresh cancellation token and then re-renders the pane. Selections asked for before a search or
 * scroll finishes are kept in fields and applied by the next draw event. The public select, filter
 * and reload methods call the Datatable through a reference that exists only after the first
 * render.
 */
using Metronic.Pages.Apps.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Common.Libs.Extensions;
using Common.Localization;
using Metronic.Enums;
using Metronic.Extensions;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Metronic.Models;
using Metronic.Interfaces;
using System.Net;
using System.Text;

namespace QuateNor.Client.Widgets.Lists
{
	public class ContactList<TItem> : KTComponent, IDisposable
	{
		/// <summary>
		/// Both arrays list the eight theme colours in the same order, so a background class and a
		/// text class at the same position belong to the same colour.
		/// </summary>
		private static readonly string[] _colors = new[] { "bg-primary", "bg-secondary", "bg-success", "bg-danger", "bg-warning", "bg-info", "bg-light", "bg-dark" };
		private static readonly string[] _colorsForText = new[] { "text-inverse-primary", "text-inverse-secondary", "text-inverse-success", "text-inverse-danger", "text-inverse-warning", "text-inverse-info", "text-inverse-light", "text-inverse-dark" };

		/// <summary>
		/// Element ids for scroll handling. The Guid suffix keeps each instance's ids unique, so
		/// two lists on one page do not share ids.
		/// </summary>
		private readonly string[] _scrollWrappers;
		private readonly string[] _scrollDependenncies;
		private readonly string[] _scrollStretchItems;

		private Datatable<TItem> _datatable;
		private Search _search;
		/// <summary>
		/// Lowercased row id waiting to be selected after an infinite-scroll jump. The next draw
		/// consumes it.
		/// </summary>
		private string _selectAfterScrollId;
		/// <summary>
		/// Row index waiting to be reselected after a redraw. It is set by SelectListItemByIndex
		/// and cleared by OnDrawEvent.
		/// </summary>
		private int? _selectAfterSearchIndex;
		/// <summary>
		/// True from SetFilter or RemoveFilter until the next draw. While it is set, OnSelectEvent
		/// ignores selection events raised by the search redraw.
		/// </summary>
		private bool _isInSearch;
		/// <summary>
		/// Set by Dispose. A selection that arrives afterwards starts no new load.
		/// </summary>
		private bool _disposed;


		[Parameter] public IEnumerable<TItem> Data { get; set; }
		[Parameter] public string DataUrl { get; set; }
		[Parameter] public string ImageFieldname { get; set; }
		[Parameter] public string ImageFieldnameDark { get; set; }
		[Parameter] public string TitleFieldname { get; set; }
		[Parameter] public string SubtitleFieldname { get; set; }
		[Parameter] public string[] HiddenFields { get; set; }
		[Parameter] public string KeyFieldname { get; set; } = nameof(IData.Id);
		[Parameter] public string SymbolTextFieldname { get; set; }
		[Parameter] public Symbol SymbolStyle { get; set; } = Symbol.Size40px;
		[Parameter] public RenderFragment ListHeader { get; set; }
		[Parameter] public RenderFragment<TItem> ChildContent { get; set; }
		[Parameter] public bool HideSymbol { get; set; } = false;
		[Parameter] public string ProcessingContainerId { get; set; }
		[Parameter] public bool InfiniteScroll { get; set; }
		[Parameter] public bool ShowDefaultSearchHeader { get; set; }
		[Parameter] public Func<TItem, CancellationToken, Task> OnSelectItem { get; set; }
		[Parameter] public EventCallback OnInitList { get; set; }
		[Parameter] public OrderFieldKind Order { get; set; }
		[Parameter] public string EmptyPaneHeight { get; set; }
		[Parameter] public int ListColumns { get; set; } = 4;
		[Parameter] public int ContentColumns { get; set; } = 8;

		public TItem SelectedItem { get; set; }
		public bool WaitingForLoad { get; set; } 
		private Dictionary<string, object> SearchFilters { get; set; } = new();

		/// <summary>
		/// Replaced on every selection that has an OnSelectItem callback. Cancelling the old source
		/// stops the previous load before the new one starts.
		/// </summary>
		private CancellationTokenSource CancellationSource { get; set; } = new();


		public ContactList()
		{
			_scrollStretchItems = new[] { $"kt_contacts_list_{Guid.NewGuid()}", $"kt_contacts_main_{Guid.NewGuid()}" };
			_scrollDependenncies = new[] { $"kt_contacts_list_header_{Guid.NewGuid()}", "kt_app_header", "kt_app_toolbar", "kt_app_footer" };
			_scrollWrappers = new[] { $"kt_contacts_list_body_{Guid.NewGuid()}", "kt_app_content" };
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The inline style marks the selected row with a tinted background and a right border,
			// because the row header is hidden.
			builder.AddMarkupContent(0, "<style>\r\n\t\r\n\ttable.dataTable > tbody > tr.selected > td {\r\n\t\tbox-shadow: inset 0 0 0 9999px var(--bs-primary-light) !important;\r\n\t\tborder-right: 4px solid var(--bs-primary) !important; \r\n\t\tborder-radius: 4px !important;\r\n\t}\r\n\r\n\t.table-responsive {\r\n\t\tmargin-bottom: 12px;\r\n\t}\r\n\r\n</style>\r\n\r\n");
			builder.OpenComponent<Div>(1);
			builder.AddComponentParameter(2, "Classes", new Enum[] { Gutter.G7, GridContainer.Row });
			builder.AddComponentParameter(3, "Id", Id);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(rowBuilder =>
			{
				rowBuilder.OpenComponent<Div>(5);
				// With the defaults of 4 and 8, the two columns fill the 12-column grid.
				rowBuilder.AddComponentParameter(6, "ExtraClasses", $"col-xl-{ListColumns}");
				rowBuilder.AddAttribute(7, "ChildContent", (RenderFragment)BuildListCard);
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(8, "\r\n\r\n\t");
				rowBuilder.OpenComponent<Div>(9);
				rowBuilder.AddComponentParameter(10, "ExtraClasses", $"col-xl-{ContentColumns}");
				rowBuilder.AddAttribute(11, "ChildContent", (RenderFragment)BuildContentCard);
				rowBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildListCard(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Card>(0);
			builder.AddComponentParameter(1, "Classes", Array.Empty<Enum>());
			builder.AddComponentParameter(2, "FlushBorders", true);
			builder.AddComponentParameter(3, "Id", _scrollStretchItems[0]);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
			{
				// A custom ListHeader takes precedence. The built-in search box appears only when
				// no ListHeader is given and ShowDefaultSearchHeader is set.
				if (ListHeader != null)
				{
					cardBuilder.OpenComponent<CardHeader>(5);
					cardBuilder.AddComponentParameter(6, "Classes", new Enum[] { Padding.Pt7 });
					cardBuilder.AddComponentParameter(7, "Id", _scrollDependenncies[0]);
					cardBuilder.AddAttribute(8, "ChildContent", ListHeader);
					cardBuilder.CloseComponent();
				}
				else if (ShowDefaultSearchHeader)
				{
					cardBuilder.OpenComponent<CardHeader>(9);
					cardBuilder.AddComponentParameter(10, "Classes", new Enum[] { Padding.Pt7 });
					cardBuilder.AddComponentParameter(11, "Id", _scrollDependenncies[0]);
					cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(headerBuilder =>
					{
						headerBuilder.OpenComponent<Search>(13);
						headerBuilder.AddComponentParameter(14, "Placeholder", GlobalResources.sSearch);
						headerBuilder.AddComponentParameter(15, "Classes", new Enum[] { Width.W100 });
						// The typed text is sent together with the current SearchFilters, so a
						// text search keeps any filters set through SetFilter.
						headerBuilder.AddComponentParameter(16, "OnKeyUp", EventCallback.Factory.Create<string>(this, async e => await _datatable.SearchTable(e, SearchFilters)));
						// The captured reference lets SetFilter and RemoveFilter clear the typed
						// text.
						headerBuilder.AddComponentReferenceCapture(17, value => _search = (Search)value);
						headerBuilder.CloseComponent();
					}));
					cardBuilder.CloseComponent();
				}
				cardBuilder.OpenComponent<CardBody>(18);
				cardBuilder.AddComponentParameter(19, "Classes", new Enum[] { Padding.Pt5 });
				cardBuilder.AddComponentParameter(20, "Id", _scrollWrappers[0]);
				cardBuilder.AddAttribute(21, "ChildContent", (RenderFragment)BuildDatatable);
				cardBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildDatatable(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Datatable<TItem>>(0);
			builder.AddComponentParameter(1, "KeyFieldname", KeyFieldname);
			// In infinite-scroll mode the rows come from DataUrl on the server, and the Data
			// parameter is not passed.
			if (!InfiniteScroll)
			{
				builder.AddComponentParameter(2, "Data", Data);
			}
			builder.AddComponentParameter(3, "DataUrl", DataUrl);
			builder.AddComponentParameter(4, "Classes", new Enum[] { Gutter.Gy5, MarginNegative.MtN3, Padding.Px0, Cursor.Pointer });
			builder.AddComponentParameter(5, "Processing", false);
			builder.AddComponentParameter(6, "ProcessingContainerId", _scrollStretchItems[0]);
			builder.AddComponentParameter(7, "HideHeader", true);
			builder.AddComponentParameter(8, "SelectStyle", SelectStyleKind.Single);
			// The list is shorter when a header occupies the top of the card: 62vh with a header,
			// 69vh without one.
			builder.AddComponentParameter(9, "MaxHeight", ShowDefaultSearchHeader || ListHeader != null ? "62vh" : "69vh");
			builder.AddComponentParameter(10, "Paging", InfiniteScroll);
			if (InfiniteScroll)
			{
				builder.AddComponentParameter(11, "Scroller", true);
				builder.AddComponentParameter(12, "ServerSide", true);
				// RowHeight of 66 is the pixel height the scroller assumes for each rendered
				// contact row. DisplayBuffer of 5 is passed along with it.
				builder.AddComponentParameter(13, "ScrollerOptions", new ScrollerOptions { RowHeight = 66, DisplayBuffer = 5 });
			}
			builder.AddComponentParameter(14, "OnSelect", EventCallback.Factory.Create<Datatable<TItem>.SelectEventArgs>(this, OnSelectEvent));
			builder.AddComponentParameter(15, "OnInit", EventCallback.Factory.Create<Datatable<TItem>>(this, OnInitEvent));
			builder.AddComponentParameter(16, "OnDraw", EventCallback.Factory.Create(this, OnDrawEvent));
			builder.AddComponentParameter(17, "Ordering", Order != OrderFieldKind.Default);
			builder.AddComponentParameter(18, "Order", GetOrderOptions());
			builder.AddAttribute(19, "ChildContent", (RenderFragment)BuildColumns);
			builder.AddComponentReferenceCapture(20, value => _datatable = (Datatable<TItem>)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// Returns an empty list for Default, which leaves the table's ordering off. Otherwise the
		/// enum's numeric value is used as the column index, sorted ascending. When both title and
		/// subtitle are set, index 1 is the title column and index 2 the subtitle column. If
		/// TitleFieldname is empty, the subtitle moves to index 1.
		/// </summary>
		private IEnumerable<OrderOptions> GetOrderOptions()
		{
			List<OrderOptions> options = new();
			if (Order != OrderFieldKind.Default)
			{
				options.Add(new OrderOptions { ColumnIndex = (short)Order, Direction = OrderKind.Asc });
			}
			return options;
		}

		private void BuildColumns(RenderTreeBuilder builder)
		{
			// Only this first column is visible. It is bound to the key field but shows the HTML
			// built by OnRenderColumn instead of the key value.
			builder.OpenComponent<DataColumn>(0);
			builder.AddComponentParameter(1, "Data", KeyFieldname);
			builder.AddComponentParameter(2, "OnRender", new Func<DataColumn.RenderArgs, string>(OnRenderColumn));
			builder.AddComponentParameter(3, "ClassName", "border-0 py-4 px-2");
			builder.CloseComponent();
			if (!string.IsNullOrEmpty(TitleFieldname))
			{
				// Title, subtitle and hidden fields become invisible columns, so their values are
				// part of each row without being displayed.
				builder.OpenComponent<DataColumn>(4);
				builder.AddComponentParameter(5, "Data", TitleFieldname);
				builder.AddComponentParameter(6, "Visible", false);
				builder.CloseComponent();
			}
			if (!string.IsNullOrEmpty(SubtitleFieldname))
			{
				builder.OpenComponent<DataColumn>(7);
				builder.AddComponentParameter(8, "Data", SubtitleFieldname);
				builder.AddComponentParameter(9, "Visible", false);
				builder.CloseComponent();
			}
			if (HiddenFields?.Any() == true)
			{
				foreach (string field in HiddenFields)
				{
					builder.OpenComponent<DataColumn>(10);
					builder.AddComponentParameter(11, "Data", field);
					builder.AddComponentParameter(12, "Visible", false);
					builder.CloseComponent();
				}
			}
		}

		private void BuildContentCard(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Card>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { Height.HLg100 });
			builder.AddComponentParameter(2, "FlushBorders", true);
			builder.AddComponentParameter(3, "Id", _scrollStretchItems[1]);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
			{
				// With no ChildContent the pane stays empty. With no selection, an optional empty
				// div reserves EmptyPaneHeight so the layout does not collapse.
				if (ChildContent == null) return;
				if (SelectedItem != null)
				{
					cardBuilder.AddContent(5, ChildContent(SelectedItem));
				}
				else if (!string.IsNullOrEmpty(EmptyPaneHeight))
				{
					cardBuilder.OpenComponent<Div>(6);
					cardBuilder.AddComponentParameter(7, "Style", "min-height: " + EmptyPaneHeight);
					cardBuilder.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds one row's markup. The symbol is chosen in order: the SymbolTextFieldname text as
		/// initials, then the image, then the title's initials. Every row value is HTML-encoded
		/// before it is inserted.
		/// </summary>
		private string OnRenderColumn(DataColumn.RenderArgs args)
		{
			string symbolText = string.Empty;
			if (!string.IsNullOrEmpty(SymbolTextFieldname))
			{
				symbolText = args.Row.GetPropertyValue<string>(SymbolTextFieldname);
			}

			string imageFile = string.Empty;
			string imageFileDark = string.Empty;
			if (!string.IsNullOrEmpty(ImageFieldname))
			{
				imageFile = args.Row.GetPropertyValue<string>(ImageFieldname);
				// The dark-theme image is read only when a light image field is set. If both are
				// present, the theme classes show one image at a time.
				if (!string.IsNullOrEmpty(ImageFieldnameDark))
				{
					imageFileDark = args.Row.GetPropertyValue<string>(ImageFieldnameDark);
				}
			}

			string title = string.Empty;
			if (!string.IsNullOrEmpty(TitleFieldname))
			{
				object value = args.Row.GetPropertyValue(TitleFieldname);
				// An enum value is shown by its display name instead of being read as a string.
				if (value != null && value.GetType().IsEnum)
				{
					title = (value as Enum).GetDisplayName();
				} else
				{
					title = args.Row.GetPropertyValue<string>(TitleFieldname);
				}
			}

			string subtitle = string.Empty;
			if (!string.IsNullOrEmpty(SubtitleFieldname))
			{
				object value = args.Row.GetPropertyValue(SubtitleFieldname);
				if (value != null && value.GetType().IsEnum)
				{
					subtitle = (value as Enum).GetDisplayName();
				}
				else
				{
					subtitle = args.Row.GetPropertyValue<string>(SubtitleFieldname);
				}
			}

			StringBuilder builder = new();
			builder.AppendLine("<div class=\"d-flex flex-stack\">");
			builder.AppendLine("<div class=\"d-flex align-items-center\">");
			// HideSymbol drops the whole symbol block, so the title and subtitle start at the left
			// edge.
			if (!HideSymbol)
			{
				builder.AppendLine($"<div class=\"symbol symbol-40px {SymbolStyle.GetDescription()}\">");
				if (!string.IsNullOrEmpty(symbolText))
				{
					builder.AppendLine($"<div alt=\"user\" class=\"symbol-label fs-3 {symbolText.GetColor(_colors)} {symbolText.GetColor(_colorsForText)}\">{WebUtility.HtmlEncode(symbolText.GetDoubleLetterSignature())}</div>");
				} else if (!string.IsNullOrEmpty(imageFile))
				{
					builder.AppendLine($"<img alt=\"Pic\" {(!string.IsNullOrEmpty(imageFileDark) ? "class=\"theme-light-show\"" : "")} src=\"{WebUtility.HtmlEncode(imageFile)}\" />");
					if (!string.IsNullOrEmpty(imageFileDark))
					{
						builder.AppendLine($"<img alt=\"Pic\" class=\"theme-dark-show\" src=\"{WebUtility.HtmlEncode(imageFileDark)}\" />");
					}
				} else if (!string.IsNullOrEmpty(title))
				{
					builder.AppendLine($"<div alt=\"user\" class=\"symbol-label fs-3 {title.GetColor(_colors)} {title.GetColor(_colorsForText)}\">{WebUtility.HtmlEncode(title.GetDoubleLetterSignature())}</div>");
				}
				builder.AppendLine("</div>");
			}
			builder.AppendLine("<div class=\"ms-4\">");
			builder.AppendLine($"<span class=\"fs-6 fw-bold text-gray-900 mb-2 text-wrap\">{WebUtility.HtmlEncode(title)}</span>");
			builder.AppendLine($"<div class=\"fw-semibold fs-7 text-muted text-wrap\">{WebUtility.HtmlEncode(subtitle)}</div>");
			builder.AppendLine("</div>");
			builder.AppendLine("</div>");
			builder.AppendLine("</div>");
			return builder.ToString();
		}

		/// <summary>
		/// A selection event can come from the user, from SelectRow or SelectRowByIndex, or from a
		/// redraw.
		/// </summary>
		private async Task OnSelectEvent(Datatable<TItem>.SelectEventArgs args)
		{
			// Pouhý výběr záznamu po stránkování v rámci výsledků search, které se nespouští a z toho pádu zvýraznění a výběr posledního (dalšího, ale už není k dispozici)
			if (_isInSearch) return;
			
			// A real selection cancels any pending reselection, so a later draw does not jump back
			// to an older row.
			_selectAfterScrollId = null;
			_selectAfterSearchIndex = null;
			if (args != null)
			{
				object selectedKey = SelectedItem?.GetPropertyValue(KeyFieldname); 
				object newKey = args.Data.FirstOrDefault()?.GetPropertyValue(KeyFieldname);
				// Selecting the row that is already selected returns early, so the load callback
				// is not rerun. A null new key always falls through to a new selection.
				if (newKey != null && newKey.Equals(selectedKey))
				{
					return;
				}
				// Single select mode means only the first selected row matters. An empty selection
				// leaves SelectedItem at default.
				SelectedItem = args.Data.FirstOrDefault();
				if (OnSelectItem != null)
				{
					await WaitingForLoadPane(true);
					try
					{
						// Cancels the load still running for the previous selection and replaces
						// the token source. The new source is kept in a local so the task below
						// checks its own token even after a later selection swaps the property
						// again.
						// A selection that arrives after the page was left (its first load still running) is dropped.
						if (_disposed) return;
						CancellationSource.Cancel();
						CancellationSource.Dispose();
						CancellationTokenSource cs = new();
						CancellationSource = cs;
						await Task.Run(async () =>
						{
							try
							{
								await OnSelectItem(SelectedItem, cs.Token);
								// Řez, že se provádí standardní nabušený výběr prvního záznamu. Ruší se tím před tím prováděná inicializace stránky.
								if (cs.IsCancellationRequested) return;
								await WaitingForLoadPane(false);
								// The continuation runs inside Task.Run, so the re-render is
								// marshalled back through InvokeAsync.
								await InvokeAsync(StateHasChanged);
							}
							catch (ObjectDisposedException) { }
						}, cs.Token);
					}
					catch (OperationCanceledException)
					{
						// A cancelled load leaves the pane blocked. The release is left to the
						// load of the selection that replaced it.
						await WaitingForLoadPane(true);
					}
				}
				else
				{
					// Without a load callback the pane is released and the selected item is
					// rendered at once.
					await WaitingForLoadPane(false);
					StateHasChanged();
				}
				// Called once the pane has been updated or the awaited load has finished, so it
				// works on the newly rendered content.
				await JS.InvokeVoidAsync("KTComponents.init");

			}
		}
		/// <summary>
		/// A host OnInitList callback replaces the default behaviour. Otherwise the first row is
		/// selected once the table is ready, unless an item was already selected.
		/// </summary>
		private async Task OnInitEvent(Datatable<TItem> datatable)
		{
			if (OnInitList.HasDelegate)
				await OnInitList.InvokeAsync(datatable);
			else if (SelectedItem == null) await SelectListItemByIndex(0);
		}


		/// <summary>
		/// Disposes only the current token source. A load still running on a replaced source ends
		/// through its own token checks or the ObjectDisposedException catch; a later selection is dropped.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			_disposed = true;
			CancellationSource.Dispose();
		}


		/// <summary>
		/// Sets WaitingForLoad and blocks or releases the UI. The default target is the content
		/// card. ProcessingContainerId redirects it to another element.
		/// </summary>
		private async Task WaitingForLoadPane(bool wait)
		{
			WaitingForLoad = wait;
			string processTarget = _scrollStretchItems[1]; // Default pod Content
			if (!string.IsNullOrEmpty(ProcessingContainerId))
			{
				processTarget = ProcessingContainerId;
			}
			if (wait) await BlockUI.Block(processTarget);
			else await BlockUI.Release(processTarget);
		}

		/// <summary>
		/// Requires the Datatable reference, which is captured only after the first render.
		/// </summary>
		public async Task Reload()
		{
			await _datatable.Reload();
		}

		/// <summary>
		/// Runs after every draw. It first ends the search state, then applies at most one pending
		/// selection. A pending id takes precedence over a pending index, and each is cleared after
		/// use so later draws do not reselect.
		/// </summary>
		private async Task OnDrawEvent()
		{
			_isInSearch = false;
			if (!string.IsNullOrEmpty(_selectAfterScrollId))
			{
				await _datatable.SelectRow(_selectAfterScrollId);
				_selectAfterScrollId = null;

			}
			else if (_selectAfterSearchIndex.HasValue)
			{
				await _datatable.SelectRowByIndex(_selectAfterSearchIndex.Value);
				_selectAfterSearchIndex = null;
			}
		}

		/// <summary>
		/// The id is lowercased before lookup, so row keys are matched in lower case.
		/// </summary>
		public async Task SelectListItemById(string id)
		{
			id = id.ToLower();
			// In infinite-scroll mode the row may not be loaded yet. The id is stored, and
			// OnDrawEvent selects it once the scroll has drawn that position.
			if (InfiniteScroll)
			{
				int rowIndex = await _datatable.GetRowIndexById(id);
				_selectAfterScrollId = id;
				await _datatable.ScrollToPosition(rowIndex);
			}
			// The immediate select covers rows that are already loaded. Any selection event it
			// raises clears the pending id.
			await _datatable.SelectRow(id);
		}

		public async Task SelectListItemByIndex(int index)
		{
			// The index is stored as well, so the next draw selects the same position again.
			_selectAfterSearchIndex = index;
			await _datatable.SelectRowByIndex(index);
		}


		/// <summary>
		/// Clears the typed search text and adds or overwrites the filter for the key. It then
		/// reruns the search with no text and all current filters.
		/// </summary>
		public Task SetFilter(string key, object value)
		{
			if (_search != null) _search.InputValue = string.Empty;
			SearchFilters[key] = value;
			_isInSearch = true;
			return _datatable.SearchTable(null, SearchFilters);
		}

		/// <summary>
		/// Removing a key that is not present leaves SearchFilters unchanged, but the search still
		/// reruns and the typed text is still cleared.
		/// </summary>
		public Task RemoveFilter(string key)
		{
			if (_search != null) _search.InputValue = string.Empty;
			SearchFilters.Remove(key);
			_isInSearch = true;
			return _datatable.SearchTable(null, SearchFilters);
		}
	}
}
