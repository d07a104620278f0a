/*
 * Renders a dashboard card that lists debts and bills with their due dates and amounts, and lets
 * the user switch the list between a "current" and an "all" filter. OnInitializedAsync loads the
 * list through GetWidgetData. That method blocks the card, fetches from the dashboard endpoint and
 * stores the rows in Data. Changing the filter menu goes through DoFilter, which remembers the
 * filter, fetches again and re-renders. Each row's amount link opens one of two payment dialog
 * wizards held by component reference. When a wizard reports success it calls RefreshData, which
 * reloads with the remembered filter and then notifies the parent component.
 */
using Common.Libs.Extensions;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Components.Models;
using Metronic.Components.Typography;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Dashboard;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Lists;

public class ListWidget6 : ApplicationComponent
{
	/// <summary>
	/// Set by the reference capture at the end of BuildRenderTree, so this is null until the first
	/// render completes. The amount links that call Show only exist after that render.
	/// </summary>
	private QuateNor.Client.Widgets.Dialogs.Debts.DebtsPaymentsDialogWizard _debtsPaymentsDialogWizard = null!;
	/// <summary>
	/// Set the same way as the debts wizard reference, and used only for rows whose IsDebt is
	/// false.
	/// </summary>
	private QuateNor.Client.Widgets.Dialogs.Ebills.BillPaymentsDialogWizard _billPaymentsDialogWizard = null!;
	/// <summary>
	/// Null means the first fetch has not finished, and an empty list means the server returned no
	/// rows. The render code treats these two cases differently.
	/// </summary>
	public List<ListWidget6Dto> Data { get; set; } = null!;
	/// <summary>
	/// Starts as "current" to match the menu's DefaultMode. DoFilter updates it so that RefreshData
	/// reloads the same view the user picked.
	/// </summary>
	private string _selectedFilter = "current"; 
	/// <summary>
	/// Raised by RefreshData after this widget has reloaded its own rows, so the parent can refresh
	/// its data too.
	/// </summary>
	[Parameter] public EventCallback RefreshDataAfterEPayment { get; set; }
	
	#region RenderTree
	
	/// <summary>
	/// Sequence numbers are fixed per source position, and Blazor's diffing relies on them staying
	/// unique and stable, so keep them unchanged when editing. The card comes first, followed by
	/// the two payment dialogs, which sit outside the card.
	/// </summary>
	protected override void BuildRenderTree (RenderTreeBuilder __builder) {
    __builder.OpenComponent<Metronic.Components.Containers.Card>(0);
    // The same string is passed to BlockUI.Block and BlockUI.Release in the methods below.
    // Changing this Id means changing those calls as well.
    __builder.AddComponentParameter(1, "Id", "ListWidget6");
    __builder.AddAttribute(2, "ChildContent", (RenderFragment) (__builder2 => {
      __builder2.OpenComponent<Metronic.Components.Containers.CardHeader>(3);
      __builder2.AddComponentParameter(4, "Classes", new Enum[1]{ BorderThickness.Square });
      __builder2.AddAttribute(5, "ChildContent", (RenderFragment) (__builder3 => {
        __builder3.OpenComponent<Metronic.Components.Containers.CardTitle>(6);
        __builder3.AddComponentParameter(7, "Classes", new Enum[2]
        {
          FontWeight.Bold,
          TextColor.Primary
        });
        __builder3.AddAttribute(8, "ChildContent", (RenderFragment) (__builder4 => __builder4.AddContent(9, (object) LocalResources.sExpireSoon)));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(10, "\r\n\t\t");
        __builder3.OpenComponent<Metronic.Components.Containers.CardToolbar>(11);
        __builder3.AddAttribute(12, "ChildContent", (RenderFragment) (__builder4 => {
          __builder4.OpenComponent<Metronic.Components.Containers.Div>(13);
          __builder4.AddComponentParameter(14, "Classes", new Enum[1]
          {
            Margin.Me3
          });
          __builder4.AddAttribute(15, "ChildContent", (RenderFragment) (__builder5 => {
            // The button has no Blazor event handler; its click behaviour comes only from the
            // data-kt-menu attributes.
            __builder5.OpenElement(16, "button");
            __builder5.AddAttribute(17, "type", "button");
            __builder5.AddAttribute(18, "class", "btn btn-icon btn-color-gray-600 btn-active-color-primary border-0 me-n3");
            __builder5.AddAttribute(19, "data-kt-menu-trigger", "click");
            __builder5.AddAttribute(20, "data-kt-menu-placement", "bottom-end");
            __builder5.AddContent(21, (MarkupString)this.KTTheme.GetSvgIcon("icons/duotune/general/gen024.svg", "svg-icon svg-icon-2"));
            __builder5.CloseElement();
            __builder5.AddMarkupContent(22, "\r\n\t\t\t\t");
            __builder5.OpenComponent<Metronic.Components.Menu.SelectModeMenu>(23);
            __builder5.AddComponentParameter(24, "Id", "obligations-expire-soon-select-mode");
            // Must match the initial value of _selectedFilter, otherwise the menu would show a
            // different mode from the data that was loaded.
            __builder5.AddComponentParameter(25, "DefaultMode", "current");
            // The Mode string of the chosen item is passed to DoFilter and ends up as the filter
            // value in the request query string.
            __builder5.AddComponentParameter(26, "Items", new SelectModeMenuItem[2]
            {
              new SelectModeMenuItem()
              {
                Mode = "current",
                Title = LocalResources.sCurrent
              },
              new SelectModeMenuItem()
              {
                Mode = "all",
                Title = LocalResources.sAll
              }
            });
            __builder5.AddComponentParameter(27, "Classes", new Enum[1]
            {
              Width.Width150Px
            });
            // Only the new value is used. Because the delegate is a plain Action, the async lambda
            // is not awaited by the menu and no automatic re-render follows. That is why DoFilter
            // calls StateHasChanged itself.
            __builder5.AddComponentParameter(28, "OnChanged", (Action<string, string>) (async (oldVal, newVal) => await DoFilter(newVal)));
            __builder5.CloseComponent();
          }));
          __builder4.CloseComponent();
        }));
        __builder3.CloseComponent();
      }));
      __builder2.CloseComponent();
      __builder2.AddMarkupContent(29, "\r\n\t");
      __builder2.OpenComponent<Metronic.Components.Containers.CardBody>(30);
      __builder2.AddComponentParameter(31, "Classes", new Enum[1]
      {
        Padding.Py0
      });
      __builder2.AddAttribute(32, "ChildContent", (RenderFragment) (__builder3 => {
        // The empty-state panel appears only when a fetch has completed with no rows. While Data
        // is still null, the else branch renders an empty scroller instead.
        if (this.Data != null && !this.Data.Any<ListWidget6Dto>())
        {
          __builder3.OpenComponent<Metronic.Components.Containers.Div>(33);
          __builder3.AddComponentParameter(34, "Classes", new Enum[6]
          {
            Display.Flex,
            FlexDirection.Column,
            AlignItems.Center,
            Height.Dashboard1,
            Height.Dashboard1Responsive,
            JustifyContent.Between
          });
          __builder3.AddAttribute(35, "ChildContent", (RenderFragment) (__builder4 => {
            __builder4.OpenComponent<Metronic.Components.Containers.Div>(36);
            __builder4.AddComponentParameter(37, "Classes", new Enum[2]
            {
              TextPosition.Center,
              Padding.Pb10
            });
            __builder4.AddAttribute(38, "ChildContent", (RenderFragment) (__builder5 => {
              __builder5.OpenComponent<Metronic.Components.Containers.Img>(39);
              __builder5.AddComponentParameter(40, "Src", "media/logos/no-debts-check.png");
              __builder5.AddComponentParameter(41, "Classes", new Enum[1]
              {
                Width.Width70Px
              });
              __builder5.AddComponentParameter(42, "Alt", "");
              __builder5.CloseComponent();
            }));
            __builder4.CloseComponent();
            __builder4.AddMarkupContent(43, "\r\n\t\t\t\t");
            __builder4.OpenComponent<Metronic.Components.Containers.Div>(44);
            __builder4.AddComponentParameter(45, "Classes", new Enum[4]
            {
              TextPosition.Center,
              FontSize.Base,
              FontWeight.Bold,
              TextColor.SuccessInverse
            });
            __builder4.AddAttribute(46, "ChildContent", (RenderFragment) (__builder5 => __builder5.AddContent(47, (object) LocalResources.sNoCurrentDebts)));
            __builder4.CloseComponent();
          }));
          __builder3.CloseComponent();
        }
        else
        {
          // The scroller gives the list a fixed height, so a long list scrolls inside the card
          // rather than stretching it.
          __builder3.OpenComponent<Metronic.Components.Containers.VerticalScroller>(48);
          __builder3.AddComponentParameter(49, "HoverScroll", false);
          __builder3.AddComponentParameter(50, "Height", Height.Dashboard2Cards);
          __builder3.AddComponentParameter(51, "Classes", new Enum[2]
          {
            Padding.Ps0,
            MarginNegative.Ms2
          });
          __builder3.AddAttribute(52, "ChildContent", (RenderFragment) (__builder4 => {
            // Guards against the loading case in which Data is null, so nothing is enumerated
            // before the first fetch completes.
            if (this.Data?.Any<ListWidget6Dto>() ?? false)
            {
              // No key is set and the row sequence numbers repeat on each iteration, which Blazor
              // allows inside loops. Rows are therefore matched by position when the list changes.
              foreach (var item in this.Data)
              {
                // Only calendar dates are compared, so the time of day is ignored. Worked example
                // with today as the 10th: a due date on the 10th to the 12th gives Yellow, the
                // 13th or later gives PrimaryLight, and the 9th or earlier (overdue) gives Light.
                var backgroundColor = item.DueDate.Date >= DateTime.Now.Date && item.DueDate.Date < DateTime.Now.AddDays(3.0).Date ? BackgroundColor.Yellow : (item.DueDate.Date >= DateTime.Now.Date ? BackgroundColor.PrimaryLight : BackgroundColor.Light);
                // The border, badge and subtitle colours are all derived from the background
                // choice. Light maps to a Light border, a Light badge and Danger text.
                // PrimaryLight maps to Primary, PrimaryInverse and PrimaryInverse. Yellow maps to
                // Warning, DangerInverse and Warning.
                var borderColor = backgroundColor == BackgroundColor.Light ? BorderColor.Light : (backgroundColor == BackgroundColor.PrimaryLight ? BorderColor.Primary : BorderColor.Warning);
                var badgeColor = backgroundColor == BackgroundColor.Light ? BadgeColor.Light : (backgroundColor == BackgroundColor.PrimaryLight ? BadgeColor.PrimaryInverse : BadgeColor.DangerInverse);
                var subtitleColor = backgroundColor == BackgroundColor.Light ? TextColor.Danger : (backgroundColor == BackgroundColor.PrimaryLight ? TextColor.PrimaryInverse : TextColor.Warning);
                __builder4.OpenComponent<Metronic.Components.Containers.Div>(53);
                __builder4.AddComponentParameter(54, "Classes", new Enum[5]
                {
                  Display.Flex,
                  FlexDirection.Row,
                  AlignItems.Center,
                  BorderRadius.Size0,
                  Margin.My4
                });
                __builder4.AddAttribute(55, "ChildContent", (RenderFragment) (__builder5 => {
                  __builder5.OpenComponent<Metronic.Components.Containers.Div>(56);
                  // The border colour chosen for this row is the last entry in this array, which
                  // colours the start border of the row.
                  __builder5.AddComponentParameter(57, "Classes", new Enum[7]
                  {
                    Display.Flex,
                    FlexDirection.Column,
                    Width.Fixed,
                    BorderStyle.Solid,
                    BorderThickness.Start1,
                    Padding.Ps4,
                    borderColor
                  });
                  __builder5.AddAttribute(58, "ChildContent", (RenderFragment) (__builder6 => {
                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(59);
                    __builder6.AddComponentParameter(60, "Classes", new Enum[3]
                    {
                      Display.Flex,
                      FlexDirection.Row,
                      AlignItems.Center
                    });
                    __builder6.AddAttribute(61, "ChildContent", (RenderFragment) (__builder7 => {
                      __builder7.OpenComponent<Metronic.Components.Containers.Div>(62);
                      __builder7.AddComponentParameter(63, "Classes", new Enum[3]
                      {
                        FlexGrow.Grow,
                        Margin.Me2,
                        Padding.Py1
                      });
                      __builder7.AddAttribute(64, "ChildContent", (RenderFragment) (__builder8 => {
                        __builder8.OpenComponent<Metronic.Components.Forms.UrlLink>(65);
                        // The title link navigates to a view page. For a debt, item.Id is used as
                        // the debtId; for a bill, the same Id is used as the contractId.
                        __builder8.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, (Action) (() =>
                        {
	                        // Each foreach iteration has its own item variable, so every row's
	                        // closure opens the page for its own row and not for the last one.
	                        if (item.IsDebt)
		                        this.TenantState.NavigateTo($"/debts/view?debtId={item.Id}&status=2");
	                        else
		                        this.TenantState.NavigateTo($"/ebills/providers/view?contractId={item.Id}");
                        })));
                        __builder8.AddComponentParameter(67, "Classes", new Enum[4]
                        {
                          TextColor.Primary,
                          FontSize.Sm,
                          TextColor.DangerInverse,
                          Display.Block
                        });
                        __builder8.AddAttribute(68, "ChildContent", (RenderFragment) (__builder9 => __builder9.AddContent(69, (object) item.Title)));
                        __builder8.CloseComponent();
                        // The badge is rendered only when the subtitle has text, using the
                        // subtitle and badge colours computed for this row.
                        if (!string.IsNullOrEmpty(item.SubTitle))
                        {
	                        __builder8.OpenComponent<Metronic.Components.Badges.Badge>(70);
	                        __builder8.AddComponentParameter(71, "Classes", new Enum[2]
	                        {
		                        FontSize.SmLarge,
		                        Padding.Px2
	                        });
	                        __builder8.AddComponentParameter(72, "Text", item.SubTitle);
	                        __builder8.AddComponentParameter(73, "TextColor", subtitleColor);
	                        __builder8.AddComponentParameter(74, "Scheme", BadgeScheme.None);
	                        __builder8.AddComponentParameter(75, "Color", badgeColor);
	                        __builder8.CloseComponent();
                        }
                      }));
                      __builder7.CloseComponent();
                      __builder7.AddMarkupContent(76, "\r\n\t\t\t\t\t\t\t\t\t");
                      __builder7.OpenComponent<Metronic.Components.Typography.Span>(77);
                      __builder7.AddComponentParameter(78, "Classes", new Enum[5]
                      {
                        FontSize.Sm,
                        FontWeight.Bold,
                        TextColor.Primary,
                        Padding.Py2,
                        TextWrap.NoWrap
                      });
                      __builder7.AddAttribute(79, "ChildContent", (RenderFragment) (__builder8 => {
                        __builder8.OpenComponent<Metronic.Components.Forms.TooltipInfo>(80);
                        __builder8.AddComponentParameter(81, "Classes", new Enum[3]
                        {
                          Margin.Me2,
                          TextColor.Warning,
                          Cursor.Pointer
                        });
                        __builder8.AddComponentParameter(82, "TooltipKind", TooltipKind.RightTop);
                        __builder8.AddComponentParameter(83, "TooltipIconFontSize", FontSize.Lg);
                        // The subsidy tooltip icon is always added to the tree, and its Visible
                        // parameter decides from the row's HasSubsidy whether it is shown.
                        __builder8.AddComponentParameter(84, "Visible", item.HasSubsidy);
                        __builder8.AddComponentParameter(85, "Tooltip", LocalResources.sSubsidyTooltip);
                        __builder8.CloseComponent();
                        __builder8.AddMarkupContent(86, "\r\n\t\t\t\t\t\t\t\t\t\t");
                        __builder8.OpenComponent<Metronic.Components.Forms.UrlLink>(87);
                        __builder8.AddComponentParameter(88, "Classes", new Enum[4]
                        {
                          FontSize.Base,
                          FontWeight.Bold,
                          TextColor.Primary,
                          TextColor.DangerInverse
                        });
                        // Opens the matching payment wizard. Debts pass the DebtType and Title,
                        // while bills pass the Company and ClientName. Both pass Amount,
                        // PaymentCode and BillOrInstallmentId.
                        __builder8.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create(this, async () =>
                        {
	                        if (item.IsDebt)
	                        {
		                        await _debtsPaymentsDialogWizard.Show(item.DebtType, item.Title, item.Amount, item.PaymentCode, item.BillOrInstallmentId);
	                        }
	                        else
	                        {
		                        await _billPaymentsDialogWizard.Show(item.Company, item.ClientName, item.Amount, item.PaymentCode, item.BillOrInstallmentId);
                            }
                        }));
                        __builder8.AddComponentParameter(90, "Tooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
                        __builder8.AddAttribute(91, "ChildContent", (RenderFragment) (__builder9 =>
                        {
                          // "N2" formats the amount with two decimals and the current culture's
                          // separators, for example 1234.5 becomes "1,234.50" under en-US. The
                          // euro sign follows in a smaller span.
                          __builder9.AddContent(92, (object) (item?.Amount ?? Decimal.Zero).ToString("N2"));
                          __builder9.AddMarkupContent(93, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                          __builder9.OpenComponent<Metronic.Components.Typography.Span>(94);
                          __builder9.AddComponentParameter(95, "Classes", new Enum[1]
                          {
                            FontSize.Xs
                          });
                          __builder9.AddAttribute(96, "ChildContent", (RenderFragment) (__builder10 => __builder10.AddMarkupContent(97, "€")));
                          __builder9.CloseComponent();
                        }));
                        __builder8.CloseComponent();
                      }));
                      __builder7.CloseComponent();
                    }));
                    __builder6.CloseComponent();
                    __builder6.AddMarkupContent(98, "\r\n\t\t\t\t\t\t\t\t");
                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(99);
                    // The ePay notice box is shown only when the row has a positive EPayAmount. A
                    // zero or negative amount hides it.
                    __builder6.AddComponentParameter(100, "Visible", item.EPayAmount > Decimal.Zero);
                    __builder6.AddComponentParameter(101, "Tooltip", LocalResources.sEpsilonPayListWidget6TooltipText);
                    __builder6.AddComponentParameter(102, "Classes", new Enum[8]
                    {
                      Display.Flex,
                      AlignItems.Center,
                      BackgroundColor.PrimaryInverse,
                      BorderRadius.Size0,
                      Padding.Py2,
                      Padding.Px3,
                      Margin.Me6,
                      Cursor.Pointer
                    });
                    __builder6.AddAttribute(103, "ChildContent", (RenderFragment) (__builder7 =>
                    {
                      // The icon markup from the theme is cast to MarkupString, so it is inserted
                      // as raw HTML rather than as escaped text.
                      __builder7.AddContent(104, (MarkupString)this.KTTheme.GetIcon("information-5", "text-info fs-2", ""));
                      __builder7.AddMarkupContent(105, "\r\n\t\t\t\t\t\t\t\t\t");
                      __builder7.OpenComponent<Metronic.Components.Containers.Div>(106);
                      __builder7.AddComponentParameter(107, "Classes", new Enum[2]
                      {
                        FlexGrow.Grow,
                        Margin.Ms4
                      });
                      __builder7.AddAttribute(108, "ChildContent", (RenderFragment) (__builder8 =>
                      {
                        __builder8.OpenComponent<Metronic.Components.Typography.Span>(109);
                        __builder8.AddComponentParameter(110, "Classes", new Enum[3]
                        {
                          TextColor.Dark,
                          FontWeight.Bolder,
                          Display.Block
                        });
                        __builder8.AddAttribute(111, "ChildContent", (RenderFragment) (__builder9 =>
                        {
                          __builder9.AddContent(112, (object) LocalResources.sEpsilonPayListWidget6InlineText);
                          __builder9.AddMarkupContent(113, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                          __builder9.OpenComponent<Metronic.Components.Typography.Span>(114);
                          __builder9.AddComponentParameter(115, "Classes", new Enum[1]
                          {
                            TextWrap.NoWrap
                          });
                          // Uses the same two-decimal formatting as the main amount, with the euro
                          // sign joined inline so that NoWrap keeps it on the same line.
                          __builder9.AddAttribute(116, "ChildContent", (RenderFragment) (__builder10 => __builder10.AddContent(117, (object) (item.EPayAmount.ToString("N2") + " €"))));
                          __builder9.CloseComponent();
                        }));
                        __builder8.CloseComponent();
                      }));
                      __builder7.CloseComponent();
                    }));
                    __builder6.CloseComponent();
                  }));
                  __builder5.CloseComponent();
                }));
                __builder4.CloseComponent();
              }
            }
          }));
          __builder3.CloseComponent();
        }
      }));
      __builder2.CloseComponent();
    }));
    __builder.CloseComponent();
    __builder.AddMarkupContent(118, "\r\n\r\n");
    // Both dialogs are rendered on every pass, whatever state Data is in, so their references are
    // available as soon as any row link can be clicked.
    __builder.OpenComponent<QuateNor.Client.Widgets.Dialogs.Debts.DebtsPaymentsDialogWizard>(119);
    // The callback is typed with a (Guid, decimal) payload, but it is wired to the parameterless
    // RefreshData, so the payload is ignored and the whole list is reloaded.
    __builder.AddComponentParameter(120, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, new Func<Task>(RefreshData)));
    // The capture runs on each render and reassigns the field that the amount links use to call
    // Show.
    __builder.AddComponentReferenceCapture(121, __value => this._debtsPaymentsDialogWizard = (QuateNor.Client.Widgets.Dialogs.Debts.DebtsPaymentsDialogWizard) __value);
    __builder.CloseComponent();
    __builder.AddMarkupContent(122, "\r\n");
    __builder.OpenComponent<QuateNor.Client.Widgets.Dialogs.Ebills.BillPaymentsDialogWizard>(123);
    __builder.AddComponentParameter(124, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, new Func<Task>(RefreshData)));
    __builder.AddComponentReferenceCapture(125, __value => this._billPaymentsDialogWizard = (QuateNor.Client.Widgets.Dialogs.Ebills.BillPaymentsDialogWizard) __value);
    __builder.CloseComponent();
  }
	#endregion

	#region Methods

	/// <summary>
	/// Blazor renders once at the first incomplete await in this method. The card can therefore
	/// appear before the data arrives, which is the case handled in OnAfterRenderAsync.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await GetWidgetData(_selectedFilter);
	}
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);
		// Data is still null on the first render only when the initial fetch has not finished, so
		// the card is blocked again at that point. The finally block in GetWidgetData releases it
		// when the fetch ends.
		if (firstRender && Data == null)
			await BlockUI.Block("ListWidget6");
	}
	private async Task GetWidgetData(string filterValue)
	{
		// Blocking before the request and releasing in finally means the card is unblocked even
		// when the request throws. The exception still reaches the caller.
		await BlockUI.Block("ListWidget6");
		try
		{
			// The filter value is placed in the query string as it is. The menu only ever supplies
			// "current" or "all".
			var result = await Http.GetModel<List<ListWidget6Dto>>($"dashboard/ListWidget6?filter={filterValue}");
			// A null result becomes an empty list, so the user sees the empty-state panel rather
			// than an endless loading scroller.
			Data = result ?? new List<ListWidget6Dto>();
		}
		finally
		{
			await BlockUI.Release("ListWidget6");
		}
	}
	private async Task DoFilter(string val)
	{
		// The filter is stored before the fetch, so a later RefreshData reuses it even if this
		// fetch fails.
		_selectedFilter = val;
		await GetWidgetData(val);

		// Needed because the menu calls this method through a plain Action rather than an
		// EventCallback, so no re-render would otherwise happen. InvokeAsync runs StateHasChanged
		// on the renderer's context.
		await InvokeAsync(StateHasChanged);
	}

	/// <summary>
	/// Called by both payment wizards on success. It reloads this widget with the current filter
	/// first, and only then tells the parent.
	/// </summary>
	public async Task RefreshData()
	{
		await DoFilter(_selectedFilter);
		// An EventCallback that the parent has not set completes without doing anything, so this
		// is harmless when no handler is bound.
		await RefreshDataAfterEPayment.InvokeAsync();
	}
	#endregion


}
