/*
 * Shows the signed-in user's unpaid bills on a card and lets the user start a payment from any
 * listed amount. On initialisation it loads the user's sidebar data, then GetWidgetItems fetches
 * the bills from "ebills/cardswidget2", stores them in Data and picks the header colour from their
 * due dates. BuildRenderTree draws a header with a greeting and summary, a panel with either an
 * empty-state image or a scrolling list of bills, and a BillPaymentsDialogWizard next to the card.
 * Clicking an amount opens that wizard through a captured reference, and when the wizard reports
 * success the parent's OnSuccessfulPayment callback is raised. Refresh lets a parent reload the
 * list and redraw.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Libs.Extensions;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Account;
using QuateNor.Client.Extensions;
using QuateNor.Client.Widgets.Dialogs.Ebills;

namespace QuateNor.Client.Widgets.Cards
{
    public class CardsWidget2 : ApplicationComponent 
    {
        /// <summary>
        /// Raised after the payment wizard reports success, so a parent can react, for example by
        /// calling Refresh on this widget.
        /// </summary>
        [Parameter]
        public EventCallback OnSuccessfulPayment { get; set; }
        
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree during the first render, so
        /// it is set by the time a user can click an amount.
        /// </summary>
        private BillPaymentsDialogWizard _billPaymentsDialogWizard;
        /// <summary>
        /// Stays null until the first fetch completes. Null and empty are handled differently: null
        /// falls through to an empty scroller, while an empty list shows the no-debts image.
        /// </summary>
        private List<CardsWidget2Dto> Data { get; set; }

        private UserSidebarDto UserData;
        
        /// <summary>
        /// The property has the same name as the BackgroundColor enum type. A bare BackgroundColor
        /// means this property, as in the header classes, while a member access such as
        /// BackgroundColor.Body means the enum type.
        /// </summary>
        private BackgroundColor BackgroundColor { get; set; } = BackgroundColor.NoBackground;

        protected override async Task OnInitializedAsync()
        {
            // The user data is awaited before the bills are fetched, so the greeting has a name
            // once the bills are in.
            UserData = await TenantState.UserSidebarInfo;
            await base.OnInitializedAsync();
            await GetWidgetItems();
            
        }

        private async Task GetWidgetItems()
        {
            // The id matches the Id given to the Card in BuildRenderTree, so this blocks the
            // card's own element while the request runs.
            await BlockUI.Block("card-widget-2");
            
            try
            {
                var result = await
                    Http.GetModel<List<CardsWidget2Dto>>(
                        "ebills/cardswidget2");

                Data = result;

                // If the request yields null, neither branch runs and the colour keeps its
                // previous value, which starts as NoBackground.
                if (result?.Any() == false)
                {
                    BackgroundColor = BackgroundColor.Light;
                }
                
                if (result?.Any() == true)
                {
                    // An overdue bill takes precedence over bills due soon because of the early
                    // return. With today being day 10, a bill due on day 9 gives Warning even if
                    // another bill is due on day 11. Bills with no DueDate are ignored by both
                    // date checks.
                    if (result.Any(x => x.DueDate.HasValue && x.DueDate.Value.Date < DateTimeOffset.Now.Date))
                    {
                        BackgroundColor = BackgroundColor.Warning;
                        // The return still runs the finally block, so the card is always released.
                        return;
                    }
                    
                    // The window covers today through three days ahead, inclusive, compared by
                    // calendar date only. With today on day 10, due dates on days 10 to 13 match
                    // and day 14 does not.
                    if (result.Any(x => x.DueDate.HasValue && x.DueDate.Value.Date >= DateTimeOffset.Now.Date && x.DueDate.Value.Date <= DateTimeOffset.Now.AddDays(3).Date))
                    {
                        BackgroundColor = BackgroundColor.Secondary;
                        return;
                    }

                    // Reached when bills exist but none is overdue or due within three days,
                    // including when every bill lacks a DueDate.
                    BackgroundColor = BackgroundColor.Primary;
                }
            }
            finally
            {
                // Runs whether the request succeeds, returns early or throws, so the block is
                // never left on.
                await BlockUI.Release("card-widget-2");
            }
        }

        public async Task Refresh()
        {
            await GetWidgetItems();
            // Refresh is called from outside the component's own event handling, so a re-render
            // has to be requested explicitly. InvokeAsync runs StateHasChanged on the renderer's
            // synchronisation context.
            await InvokeAsync(StateHasChanged);
        }

        private async Task OnWizardCloseWithSuccess((Guid, decimal) data)
        {
            // HasDelegate skips the call when no parent has bound a handler.
            if (OnSuccessfulPayment.HasDelegate)
            {
                await OnSuccessfulPayment.InvokeAsync();
            }
        }

        private string GetSummaryText()
        {
            // Before the first fetch, or when the fetch yielded null, Data is null and the
            // no-bills text is shown.
            if (Data == null || Data.Count == 0)
            {
                return LocalResources.sYouHaveNoUnpaidBills;
            }

            // One bill selects the singular text. Otherwise the count is formatted into the plural
            // text, for example 3 bills gives the plural resource with 3 in its placeholder.
            return Data.Count == 1
                ? LocalResources.sYouHaveUnpaidBill
                : string.Format(LocalResources.sYouHaveUnpaidBills, Data.Count);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diffing can match frames between
            // renders. Each bill row reuses the same numbers inside its own fragment.
            builder.OpenComponent<Card>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { CardStretch.XlStretch, Height.HXl100, Margin.MbXl8 });
            builder.AddComponentParameter(2, "Id", "card-widget-2");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardBody>(4);
                card.AddComponentParameter(5, "Classes", new Enum[] { Padding.P0 });
                card.AddComponentParameter(6, "ChildContent", (RenderFragment)(body =>
                {
                    RenderHeader(body);
                    RenderBillsPanel(body);
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // The wizard is rendered as a sibling of the Card rather than inside it, so it is
            // created regardless of the bill list's state.
            builder.OpenComponent<BillPaymentsDialogWizard>(105);
            builder.AddComponentParameter(106, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, OnWizardCloseWithSuccess));
            builder.AddComponentReferenceCapture(107, component => _billPaymentsDialogWizard = (BillPaymentsDialogWizard)component);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(7);
            // BackgroundColor here is the property set by GetWidgetItems, so the header colour
            // reflects the due-date status.
            builder.AddComponentParameter(8, "Classes", new Enum[] { TextPosition.Center, Padding.Px9, Padding.Pt7, Width.W100, Height.H250px, BackgroundColor, CardRounded.Rounded });
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<H3>(10);
                header.AddComponentParameter(11, "Classes", new Enum[] { Display.Block, Margin.M0, TextColor.White, FontWeight.Bold, FontSize.Fs3 });
                header.AddComponentParameter(12, "ChildContent", (RenderFragment)(title =>
                    title.AddContent(13, string.Format(LocalResources.sHi, UserData?.Name))));
                header.CloseComponent();

                header.OpenComponent<Div>(15);
                header.AddComponentParameter(16, "Classes", new Enum[] { TextColor.White, Padding.Pt8 });
                header.AddComponentParameter(17, "ChildContent", (RenderFragment)(summary =>
                {
                    summary.OpenComponent<Span>(18);
                    summary.AddComponentParameter(19, "Classes", new Enum[] { FontWeight.Semibold, FontSize.Fs7 });
                    summary.AddComponentParameter(20, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(21, GetSummaryText())));
                    summary.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderBillsPanel(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(23);
            builder.AddComponentParameter(24, "Classes", new Enum[] { CardRounded.Rounded, Margin.Mx9, Margin.Mb9, Margin.MbXl0, Padding.Px8, Padding.Py9, BackgroundColor.Body, BoxShadow.Sm, Position.Relative, ZIndex.Z1 });
            // The negative top margin pulls the panel up over the 250px header. Relative
            // positioning and the z-index keep it drawn above the header.
            builder.AddComponentParameter(25, "Style", "margin-top: -100px");
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(panel =>
            {
                // Only a loaded, empty list shows the image. A null Data skips this branch and
                // renders the scroller with no rows.
                if (Data != null && !Data.Any())
                {
                    panel.OpenComponent<Div>(27);
                    panel.AddComponentParameter(28, "Classes", new Enum[] { TextPosition.Center, Height.H300px, Width.W100, Padding.Pe6, MarginNegative.MeN6, Display.Flex, JustifyContent.Center, AlignItems.Center });
                    panel.AddComponentParameter(29, "ChildContent", (RenderFragment)(empty =>
                    {
                        empty.OpenComponent<Img>(30);
                        empty.AddComponentParameter(31, "Classes", new Enum[] { WidthMax.Mw100, Height.H100 });
                        empty.AddComponentParameter(32, "Alt", "no debts");
                        empty.AddComponentParameter(33, "Src", "media/logos/noDebts.png");
                        empty.CloseComponent();
                    }));
                    panel.CloseComponent();
                    return;
                }

                panel.OpenComponent<VerticalScroller>(34);
                panel.AddComponentParameter(35, "HoverScroll", false);
                panel.AddComponentParameter(36, "Height", Height.H300px);
                panel.AddComponentParameter(37, "Classes", new Enum[] { Padding.Pe6, MarginNegative.MeN6 });
                panel.AddComponentParameter(38, "ChildContent", (RenderFragment)(list =>
                {
                    // The guard is needed because a null Data reaches this point.
                    if (Data != null)
                    {
                        foreach (var item in Data)
                        {
                            RenderBill(list, item);
                        }
                    }
                }));
                panel.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderBill(RenderTreeBuilder builder, CardsWidget2Dto item)
        {
            // Bills with an EPayAmount get a small gap under the row because the notice rendered
            // below carries the larger bottom margin. Otherwise the row itself carries that
            // margin.
            var spacing = item.EPayAmount > 0 ? Margin.Mb2 : Margin.Mb8;

            builder.OpenComponent<Div>(39);
            builder.AddComponentParameter(40, "Classes", new Enum[] { Display.Flex, AlignItems.Center, spacing });
            builder.AddComponentParameter(41, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Div>(42);
                row.AddComponentParameter(43, "Classes", new Enum[] { Margin.Me5, Width.W50px, Symbol.Default, SymbolSize.S50px });
                row.AddComponentParameter(44, "ChildContent", (RenderFragment)(symbol =>
                {
                    symbol.OpenComponent<Span>(45);
                    symbol.AddComponentParameter(46, "Classes", new Enum[] { Symbol.Label, BackgroundColor.LightPrimary });
                    symbol.AddComponentParameter(47, "ChildContent", (RenderFragment)(icon =>
                        icon.AddContent(48, (MarkupString)IconFromEnumExtension.GetProviderIconFromEnum(item.Company, "w-40px"))));
                    symbol.CloseComponent();
                }));
                row.CloseComponent();

                row.OpenComponent<Div>(50);
                row.AddComponentParameter(51, "Classes", new Enum[] { Display.Flex, AlignItems.Center, FlexWrap.Wrap, Width.W100 });
                row.AddComponentParameter(52, "ChildContent", (RenderFragment)(details =>
                {
                    details.OpenComponent<Div>(53);
                    details.AddComponentParameter(54, "Classes", new Enum[] { Margin.Mb3, Padding.Pe3, FlexGrow.Grow1 });
                    details.AddComponentParameter(55, "ChildContent", (RenderFragment)(info =>
                    {
                        info.OpenComponent<UrlLink>(56);
                        info.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, () =>
                            TenantState.NavigateTo($"/ebills/providers/view?contractId={item.ContractId}", false, false)));
                        info.AddComponentParameter(58, "Classes", new Enum[] { FontSize.Fs5, FontWeight.Bold, TextColor.Gray800, TextColor.HoverPrimary });
                        info.AddComponentParameter(59, "ChildContent", (RenderFragment)(title => title.AddContent(60, item.Title)));
                        info.CloseComponent();

                        info.OpenComponent<Div>(62);
                        info.AddComponentParameter(63, "Classes", new Enum[] { TextColor.Muted, FontWeight.Semibold, FontSize.Fs7 });
                        info.AddComponentParameter(64, "ChildContent", (RenderFragment)(due =>
                            due.AddContent(65, LocalResources.sDueDate + ": " + item.DueDate?.ToString("dd/MM/yyyy"))));
                        info.CloseComponent();
                    }));
                    details.CloseComponent();

                    details.OpenComponent<Div>(67);
                    details.AddComponentParameter(68, "Classes", new Enum[] { Display.Flex, AlignItems.Center });
                    details.AddComponentParameter(69, "ChildContent", (RenderFragment)(amountRow =>
                    {
                        amountRow.OpenComponent<Div>(70);
                        amountRow.AddComponentParameter(71, "Classes", new Enum[] { FontWeight.Bold, FontSize.Fs5, TextColor.Gray800, Padding.Pe1, TextWrap.Nowrap });
                        amountRow.AddComponentParameter(72, "ChildContent", (RenderFragment)(amount =>
                        {
                            amount.OpenComponent<UrlLink>(73);
                            amount.AddComponentParameter(74, "Classes", new Enum[] { FontSize.Fs5, FontWeight.Bold, TextColor.Gray800, TextColor.HoverPrimary });
                            amount.AddComponentParameter(75, "OnClick", EventCallback.Factory.Create(this, async () =>
                                await _billPaymentsDialogWizard.Show(item.Company, item.ClientName, item.TotalAmount, item.PaymentCode, item.BillId)));
                            amount.AddComponentParameter(76, "Tooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
                            amount.AddComponentParameter(77, "ChildContent", (RenderFragment)(link =>
                            {
                                // "N2" uses the current culture's grouping and two decimals, so
                                // 1234.5 becomes "1,234.50" under an English culture.
                                link.AddContent(78, item.TotalAmount.ToString("N2"));
                                link.OpenComponent<Span>(80);
                                link.AddComponentParameter(81, "Classes", new Enum[] { FontSize.Fs7 });
                                link.AddComponentParameter(82, "ChildContent", (RenderFragment)(currency => currency.AddContent(83, "€")));
                                link.CloseComponent();
                            }));
                            amount.CloseComponent();
                        }));
                        amountRow.CloseComponent();
                    }));
                    details.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(85);
            // The notice is passed as visible only for bills with a positive EPayAmount, matching
            // the row spacing chosen above.
            builder.AddComponentParameter(86, "Visible", item.EPayAmount > 0);
            builder.AddComponentParameter(87, "Tooltip", LocalResources.sEpsilonPayListWidget6TooltipText);
            builder.AddComponentParameter(88, "Classes", new Enum[] { Display.Flex, AlignItems.Center, BackgroundColor.LightInfo, BorderRadius.Rounded, Padding.Py1, Padding.Px3, Cursor.Pointer, Margin.Mb8 });
            builder.AddComponentParameter(89, "ChildContent", (RenderFragment)(notice =>
            {
                notice.AddContent(90, (MarkupString)KTTheme.GetIcon("information-5", "text-info fs-2", ""));
                notice.OpenComponent<Div>(92);
                notice.AddComponentParameter(93, "Classes", new Enum[] { FlexGrow.Grow1, Margin.Ms3 });
                notice.AddComponentParameter(94, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<Span>(95);
                    content.AddComponentParameter(96, "Classes", new Enum[] { TextColor.Dark, FontWeight.Semibold, Display.Block });
                    content.AddComponentParameter(97, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(98, LocalResources.sEpsilonPayListWidget6InlineText);
                        text.OpenComponent<Span>(100);
                        text.AddComponentParameter(101, "Classes", new Enum[] { TextWrap.Nowrap });
                        text.AddComponentParameter(102, "ChildContent", (RenderFragment)(value =>
                            value.AddContent(103, item.EPayAmount.ToString("N2") + " €")));
                        text.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                notice.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
