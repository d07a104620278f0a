/*
 * Renders a dashboard card that totals obligation amounts for a chosen period and lists them by
 * category. A mode menu in the header ("current", "previous", "next", "overdue") calls DoFilter,
 * which stores the mode and goes through SelectionChanged to UpdateData. UpdateData fetches the
 * rows from dashboard/CardWidget1 and recomputes the header title, the date filter and the status
 * colour, all kept in private properties. BuildRenderTree reads that state: Data drives the total
 * and the per-category rows, BackgroundColor tints the header, and DateFilterTitle labels the
 * total. RefreshData lets outside callers re-run the fetch with the mode last chosen.
 */
using Common.Libs.Extensions;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Components.Models;
using Metronic.Components.Typography;
using Metronic.Enums;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Dashboard;
using HttpClientExtensions = Common.Libs.Extensions.HttpClientExtensions;
using QuateNor.Shared.Enums;

namespace QuateNor.Client.Widgets.Cards;

/// <summary>
/// Component state lives in the private properties at the bottom of the class. Every fetch goes
/// through UpdateData, which also blocks and releases the element with id "CardWidget1".
/// </summary>
public class CardsWidget1 : ApplicationComponent
{

    /// <summary>
    /// Builds a header block (title, mode menu, period label and grand total) and, below it, a
    /// raised panel that shows either an empty-state image or one row per category. The integer
    /// arguments are the builder's sequence numbers.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::Metronic.Components.Containers.Card>(0);
        // Visual options are passed as arrays of enum values, which the containers turn into
        // classes.
        __builder.AddComponentParameter(1, "Classes", new Enum[] { CardStretch.FULL_HEIGHT });
        // The element id is the target that BlockUI.Block and BlockUI.Release use in
        // OnAfterRenderAsync and UpdateData, so the two strings must stay equal.
        __builder.AddComponentParameter(2, "Id", "CardWidget1");
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::Metronic.Components.Containers.CardBody>(4);
            __builder2.AddComponentParameter(5, "Classes", new Enum[] { Padding.NONE, Padding.BOTTOM_9 });
            __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(7);
                __builder3.AddComponentParameter(8, "Classes", new Enum[] { Padding.X_9, Padding.TOP_7, Width.FULL, Height.FULL, CardRounded.ALL });
                // The header colour comes from the BackgroundColor property, so it follows the
                // status that UpdateData picks after each fetch. Its enum description is passed as
                // extra classes.
                __builder3.AddComponentParameter(9, "ExtraClasses", global::Metronic.Extensions.EnumExtensions.GetDescription(BackgroundColor));
                __builder3.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<global::Metronic.Components.Containers.Div>(11);
                    __builder4.AddComponentParameter(12, "Classes", new Enum[] { Display.FLEX, FlexAlign.CENTER });
                    __builder4.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.OpenComponent<global::Metronic.Components.Typography.H3>(14);
                        __builder5.AddComponentParameter(15, "Classes", new Enum[] { Margin.REMOVE_MARGIN, TextColor.WHITE, FontWeight.BOLD, FontSize.H_SPAN });
                        __builder5.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddContent(17, QuateNor.Shared.Resources.LocalResources.sObligations);
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(18, "\r\n                ");
                        __builder5.OpenComponent<global::Metronic.Components.Containers.Div>(19);
                        __builder5.AddComponentParameter(20, "Classes", new Enum[] { Margin.START_1 });
                        __builder5.AddAttribute(21, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.OpenComponent<global::Metronic.Components.Forms.Button>(22);
                            __builder6.AddComponentParameter(23, "Submit", false);
                            __builder6.AddComponentParameter(24, "Size", ButtonSize.DEFAULT);
                            __builder6.AddComponentParameter(25, "Color", ButtonColor.WHITE);
                            __builder6.AddComponentParameter(26, "Classes", new Enum[] { ButtonActiveColor.LIGHT, MarginNegative.END_3, BorderThickness.TWO });
                            // This button is only configured as a click trigger with bottom-end
                            // placement. Its content is an inline SVG icon string, cast to
                            // MarkupString so it is emitted as raw markup instead of escaped text.
                            __builder6.AddComponentParameter(27, "MenuTrigger", Metronic.Enums.MenuTriggerKind.CLICK);
                            __builder6.AddComponentParameter(28, "MenuPlacement", Metronic.Enums.MenuPlacementKind.BOTTOM_END);
                            __builder6.AddAttribute(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddContent(30, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetSvgIcon("icons/duotune/general/gen024.svg", "svg-icon svg-icon-2"));
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(31, "\r\n                    ");
                            __builder6.OpenComponent<global::Metronic.Components.Menu.SelectModeMenu>(32);
                            __builder6.AddComponentParameter(33, "Id", "obligations-select-mode");
                            // The default mode "current" matches the initial value of
                            // _selectedFilter, so the menu and the first fetch agree.
                            __builder6.AddComponentParameter(34, "DefaultMode", "current");
                            __builder6.AddComponentParameter(35, "Items", new SelectModeMenuItem[]
                            {
                                new SelectModeMenuItem
                                {
                                    // Each Mode string is sent unchanged as the filterDate query
                                    // value and is also matched by the switch in UpdateData. The
                                    // titles are only display text.
                                    Mode = "current",
                                    Title = QuateNor.Shared.Resources.LocalResources.sThisMonth
                                },
                                new SelectModeMenuItem
                                {
                                    Mode = "previous",
                                    Title = QuateNor.Shared.Resources.LocalResources.sPreviousMonth
                                },
                                new SelectModeMenuItem
                                {
                                    Mode = "next",
                                    Title = QuateNor.Shared.Resources.LocalResources.sNextMonth
                                },
                                new SelectModeMenuItem
                                {
                                    Mode = "overdue",
                                    Title = QuateNor.Shared.Resources.LocalResources.sAllOverdues
                                }
                            });
                            __builder6.AddComponentParameter(36, "Classes", new Enum[] { Width.W_250PX });
                            // The menu passes the old and new mode. Only the new one is used. The
                            // handler is a plain Action rather than an EventCallback, which is why
                            // SelectionChanged has to request a re-render itself.
                            __builder6.AddComponentParameter(37, "OnChanged", new Action<string, string>(async (string oldVal, string newVal) =>
                            {
                                await DoFilter(newVal);
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(38, "\r\n            ");
                    __builder4.OpenComponent<global::Metronic.Components.Containers.Div>(39);
                    __builder4.AddComponentParameter(40, "Classes", new Enum[] { Display.FLEX, TextPosition.CENTER, FlexDirection.COLUMN, TextColor.WHITE, Padding.TOP_10 });
                    __builder4.AddAttribute(41, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(42);
                        __builder5.AddComponentParameter(43, "Classes", new Enum[] { FontWeight.LIGHT, FontSize._12 });
                        __builder5.AddAttribute(44, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // This is the period label built in UpdateData, for example the
                            // obligations resource followed by a month name, or by the overdue
                            // text.
                            __builder6.AddContent(45, DateFilterTitle);
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(46, "\r\n                ");
                        __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(47);
                        __builder5.AddComponentParameter(48, "Classes", new Enum[] { FontWeight.BOLD, IconSize.H_28 });
                        __builder5.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The grand total adds SumAmount over all rows. While Data is still
                            // null it shows 0. "N2" formats with the current culture and two
                            // decimals, so 1234.5 shows as "1,234.50" under an en-US culture.
                            __builder6.AddContent(50, (Data?.Sum(x => x.SumAmount) ?? 0m).ToString("N2"));
                            __builder6.AddContent(51, " ");
                            __builder6.OpenComponent<global::Metronic.Components.Typography.Span>(52);
                            __builder6.AddComponentParameter(53, "Classes", new Enum[] { FontWeight.BOLD, IconSize.H_27 });
                            __builder6.AddAttribute(54, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddMarkupContent(55, "€");
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(56, "\r\n        \r\n        ");
                __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(57);
                // The panel is positioned relative with a z-index of one.
                __builder3.AddComponentParameter(58, "Classes", new Enum[] { BackgroundColor.Body, BoxShadow.EXTRA, CardRounded.ALL, Margin.X_9, Margin.BOTTOM_9, Padding.X_6, Padding.BOTTOM_4, Padding.START_8, Padding.TOP_11, Position.RELATIVE, ZIndex.ONE });
                // The negative top margin pulls the panel 100px up so that it overlaps the bottom
                // of the coloured header block.
                __builder3.AddComponentParameter(59, "Style", "margin-top: -100px");
                __builder3.AddAttribute(60, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // The empty-state image is shown only for a loaded but empty list. When Data
                    // is null, before the first fetch finishes, the else branch runs and its inner
                    // null check renders an empty scroller.
                    if (Data != null && !Data.Any())
                    {
                        __builder4.OpenComponent<global::Metronic.Components.Containers.Div>(61);
                        __builder4.AddComponentParameter(62, "Classes", new Enum[] { TextPosition.CENTER, Height.H_37, Padding.END_8, MarginNegative.X_3 });
                        __builder4.AddAttribute(63, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<global::Metronic.Components.Containers.Img>(64);
                            __builder5.AddComponentParameter(65, "Alt", "Logo");
                            __builder5.AddComponentParameter(66, "Src", "media/logos/noDebts.png");
                            __builder5.AddComponentParameter(67, "Classes", new Enum[] { Height.H_4 });
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        // Rows are placed in a scroller of fixed height with hover scrolling, so a
                        // long list does not grow the card.
                        __builder4.OpenComponent<global::Metronic.Components.Containers.VerticalScroller>(68);
                        __builder4.AddComponentParameter(69, "HoverScroll", true);
                        __builder4.AddComponentParameter(70, "Height", Metronic.Enums.Height.H_37);
                        __builder4.AddComponentParameter(71, "Classes", new Enum[] { Padding.END_8, MarginNegative.X_3 });
                        __builder4.AddAttribute(72, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            if (Data != null)
                            {
                                foreach (var item in Data)
                                {
                                    __builder5.OpenComponent<global::Metronic.Components.Containers.Div>(73);
                                    // The row equal to Data.Last() gets a smaller bottom margin
                                    // than the other rows.
                                    __builder5.AddComponentParameter(74, "Classes", new Enum[] { Display.FLEX, AlignItems.CENTER, Padding.Y_10, item.Equals(Data.Last()) ? Margin.BOTTOM_4 : Margin.BOTTOM_9 });
                                    __builder5.AddAttribute(75, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                    {
                                        __builder6.OpenComponent<global::Metronic.Components.Containers.Div>(76);
                                        __builder6.AddComponentParameter(77, "Classes", new Enum[] { Width.W_40PX });
                                        __builder6.AddAttribute(78, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                        {
                                            // The icon is chosen by category. A null category, or
                                            // a value with no case here, leaves the icon column
                                            // empty but still takes its 40px width.
                                            switch (item.Category)
                                            {
                                                case DebtCategory.AADE_NonRegulated:
                                                    // Both a dark and a light icon are emitted, told
                                                    // apart only by the theme-dark-show and
                                                    // theme-light-show classes. They are looked up by
                                                    // key in ClientResources.ResourceManager.
                                                    __builder7.AddContent(79, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetSvgIcon(ClientResources.ResourceManager, "AADE_DARK", "svg-icon svg-icon-3 theme-dark-show"));
                                                    __builder7.AddContent(80, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetSvgIcon(ClientResources.ResourceManager, "AADE_LIGHT", "svg-icon svg-icon-3 theme-light-show"));
                                                    break;
                                                case DebtCategory.AADE_Regulated:
                                                    // Three categories share the same "calendar-tick"
                                                    // font icon, so they look identical in the icon
                                                    // column.
                                                    __builder7.AddContent(81, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetIcon("calendar-tick", "fs-2", ""));
                                                    break;
                                                case DebtCategory.KEAO_Debts:
                                                    __builder7.AddContent(82, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetIcon("calendar-tick", "fs-2", ""));
                                                    break;
                                                case DebtCategory.KEAO_Regulated:
                                                    __builder7.AddContent(83, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetIcon("calendar-tick", "fs-2", ""));
                                                    break;
                                                case DebtCategory.EFKA:
                                                    __builder7.AddContent(84, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetSvgIcon(ClientResources.ResourceManager, "EFKA_DARK", "svg-icon svg-icon-3 theme-dark-show"));
                                                    __builder7.AddContent(85, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetSvgIcon(ClientResources.ResourceManager, "EFKA_LIGHT", "svg-icon svg-icon-3 theme-light-show"));
                                                    break;
                                                case DebtCategory.Bills:
                                                    __builder7.AddContent(86, (global::Microsoft.AspNetCore.Components.MarkupString)KTTheme.GetIcon("finance-calculator", "fs-2", ""));
                                                    break;
                                            }
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(87, "\r\n                                ");
                                        __builder6.OpenComponent<global::Metronic.Components.Containers.Div>(88);
                                        __builder6.AddComponentParameter(89, "Classes", new Enum[] { Display.FLEX, AlignItems.CENTER, FlexWrap.WRAP, Width.FULL });
                                        __builder6.AddAttribute(90, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                        {
                                            __builder7.OpenComponent<global::Metronic.Components.Containers.Div>(91);
                                            __builder7.AddComponentParameter(92, "Classes", new Enum[] { FlexGrow.GROW, Padding.END_5, Margin.BOTTOM_5 });
                                            __builder7.AddAttribute(93, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.OpenComponent<global::Metronic.Components.Forms.UrlLink>(94);
                                                // Clicking the category name sends Bills rows to the
                                                // e-bills overview and every other category to the
                                                // debts overview. Navigation goes through
                                                // TenantState rather than a NavigationManager.
                                                __builder8.AddComponentParameter(95, "OnClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
                                                {
                                                    if (item.Category == DebtCategory.Bills)
                                                        TenantState.NavigateTo("/ebills/overview");
                                                    else
                                                        TenantState.NavigateTo("/debts/overview");
                                                }));
                                                __builder8.AddComponentParameter(96, "Classes", new Enum[] { TextColor.GRAY_800, FontSize._11, TextColor.GRAY_700 });
                                                __builder8.AddAttribute(97, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    // The label is the category's display name. A null
                                                    // category gives null content, which renders
                                                    // nothing.
                                                    __builder9.AddContent(98, item.Category?.GetDisplayName());
                                                }
                                                ));
                                                __builder8.CloseComponent();
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(99, "\r\n                                    ");
                                            __builder7.OpenComponent<global::Metronic.Components.Containers.Div>(100);
                                            __builder7.AddComponentParameter(101, "Classes", new Enum[] { Display.FLEX, AlignItems.CENTER });
                                            __builder7.AddAttribute(102, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(103);
                                                __builder8.AddComponentParameter(104, "Classes", new Enum[] { FontWeight.BOLD, FontSize._11, TextColor.GRAY_800, Padding.END_3, TextWrap.NO_WRAP });
                                                __builder8.AddAttribute(105, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    // The per-row amount uses the same "N2" format as
                                                    // the grand total, so the row amounts and the total
                                                    // line up in style.
                                                    __builder9.AddContent(106, item?.SumAmount.ToString("N2") ?? 0m.ToString("N2"));
                                                    __builder9.AddMarkupContent(107, "\r\n                                        ");
                                                    __builder9.OpenComponent<global::Metronic.Components.Typography.Span>(108);
                                                    __builder9.AddComponentParameter(109, "Classes", new Enum[] { FontSize._12 });
                                                    __builder9.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                                    {
                                                        __builder10.AddMarkupContent(111, "€");
                                                    }
                                                    ));
                                                    __builder9.CloseComponent();
                                                }
                                                ));
                                                __builder8.CloseComponent();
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
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Holds the rows from the last fetch. It is null until the first UpdateData completes, then
    /// never null again, because UpdateData replaces a null result with an empty list.
    /// </summary>
    private List<CardsWidget1Dto>? Data { get; set; }

    /// <summary>
    /// On first load, fetches with the default mode so that the first render after initialisation
    /// already has data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Sets a provisional title from the initial DateFilter. UpdateData overwrites it straight
        // away with the same pattern.
        DateFilterTitle = QuateNor.Shared.Resources.LocalResources.sObligations + " " + DateFilter.MonthName();
        await UpdateData(_selectedFilter);
    }

    /// <summary>
    /// Only on the first render, blocks the same element id that UpdateData blocks and releases.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            await BlockUI.Block("CardWidget1");
        }
    }

    /// <summary>
    /// Stores the chosen mode before fetching, so that a later RefreshData call repeats the same
    /// mode.
    /// </summary>
    protected async Task DoFilter(string val)
    {
        _selectedFilter = val;
        await SelectionChanged(val);
    }

    /// <summary>
    /// After the data is updated, InvokeAsync(StateHasChanged) schedules a re-render on the
    /// component's dispatcher. This is needed because calls from the menu's Action handler or from
    /// an outside RefreshData caller do not trigger a render by themselves.
    /// </summary>
    private async Task SelectionChanged(string val)
    {
        await UpdateData(val);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// The card is blocked for the whole fetch. The finally block releases it even when the request
    /// or the aggregation throws, so the card cannot stay blocked after a failure.
    /// </summary>
    private async Task UpdateData(string val)
    {
        await BlockUI.Block("CardWidget1");
        try
        {
            // "overdue" and any unknown mode have no case here, so DateFilter keeps its previous
            // value. Only the title and the query string change.
            switch (val)
            {
                case "current":
                    DateFilter = DateTime.Today.EndOfMonth();
                    break;
                case "previous":
                    // AddMonths runs before EndOfMonth. On the 31st of a month that follows a
                    // 30-day month, AddMonths(-1) clamps to the 30th, and EndOfMonth then works
                    // from that day.
                    DateFilter = DateTime.Today.AddMonths(-1).EndOfMonth();
                    break;
                case "next":
                    DateFilter = DateTime.Today.AddMonths(1).EndOfMonth();
                    break;
            }
            // For "overdue" the period text is the overdue resource string. Every other mode uses
            // the month name of DateFilter, so "previous" shows the previous month's name.
            var filterDateDesc = val == "overdue" ? QuateNor.Shared.Resources.LocalResources.sDebtsAreOverdue : DateFilter.MonthName();
            DateFilterTitle = $"{QuateNor.Shared.Resources.LocalResources.sObligations} {filterDateDesc}";

            // The raw mode string becomes the filterDate query parameter, so the server receives
            // "current", "previous", "next" or "overdue" rather than a date.
            var result = await HttpClientExtensions.GetModel<List<CardsWidget1Dto>>(Http, $"dashboard/CardWidget1?filterDate={val}");
            // A null response becomes an empty list, which selects the empty-state image instead
            // of the scroller.
            Data = result ?? new List<CardsWidget1Dto>();

            // minDate is the earliest MinDate across all rows, and totalAmount is the sum of their
            // amounts. Both feed the colour choice below.
            var minDate = Data?.Min(x => x.MinDate);
            var totalAmount = Data?.Sum(x => x.SumAmount);
            // The colour is chosen in priority order. A zero total gives Success, whatever the
            // dates are. Otherwise the earliest date already past gives Danger, a date within the
            // next three days gives Warning, and anything later gives Primary. For example, a
            // total of 50 with the earliest date two days ahead gives Warning. If minDate is null,
            // both date comparisons are false and Primary is chosen.
            if (totalAmount == 0)
                BackgroundColor = BackgroundColor.Success;
            else if (minDate < DateTime.Now)
                BackgroundColor = BackgroundColor.Danger;
            else if (minDate < DateTime.Now.AddDays(3))
                BackgroundColor = BackgroundColor.Warning;
            else
                BackgroundColor = BackgroundColor.Primary;
        }
        finally
        {
            await BlockUI.Release("CardWidget1");
        }
    }

    /// <summary>
    /// Public entry point for outside callers. It re-fetches and re-renders with the mode last
    /// chosen in the menu, or "current" if none was chosen.
    /// </summary>
    public async Task RefreshData()
    {
        await SelectionChanged(_selectedFilter);
    }

    /// <summary>
    /// The label shown above the grand total. It is rebuilt on every fetch.
    /// </summary>
    private string DateFilterTitle { get; set; } = String.Empty;
    /// <summary>
    /// The month used for the period label. It starts from EndOfMonth of today and changes only for
    /// the "current", "previous" and "next" modes.
    /// </summary>
    private DateTime DateFilter { get; set; } = DateTime.Today.EndOfMonth();

    /// <summary>
    /// Secondary is the header colour until the first fetch picks a status colour.
    /// </summary>
    private BackgroundColor BackgroundColor { get; set; } = BackgroundColor.Secondary;

    /// <summary>
    /// The mode last sent to the server. It starts as "current" to match the menu's DefaultMode.
    /// </summary>
    string _selectedFilter = "current";
}
