/*
 * Renders the electronic payments page: a page toolbar, then a card whose header holds a search
 * box and a category filter menu, and whose body holds a server-side paged payments grid. The
 * grid, filter menu and search box are captured as component references while rendering, and the
 * event handlers read those references later. Typing in the search box, applying the filter and
 * resetting it all go through ApplyFilterAndSearch, which passes the current search text and
 * filter set to the grid in one call. A row's action menu copies that row into a receipt DTO and
 * hands its PDF definition to a browser-side download function.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Metronic.Layout.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.EpsilonPay
{
    /// <summary>
    /// Routable page built by hand with RenderTreeBuilder instead of Razor markup, so every
    /// sequence number below is a fixed literal that Blazor's diffing uses to match frames between
    /// renders.
    /// </summary>
    [Route("/epsilonPay/payments/overview")]
    public class Overview : ActiveTaxpayerPage
    {
        /// <summary>
        /// Supplied by dependency injection when the component is created.
        /// </summary>
        [Inject]
        private IDownloadHandler DownloadHandler { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildPaymentsTable, so it is null until the grid has
        /// rendered once; ApplyFilterAndSearch dereferences it.
        /// </summary>
        private Datatable<EPaymentGridDto> PaymentsTbl { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildHeader; the filter button's colour callback reads
        /// it and treats null as its own case.
        /// </summary>
        private FilterMenu FilterMenuRef { get; set; }

        private Select2<string> IssueDateFilter { get; set; }

        /// <summary>
        /// Set by the reference capture on the Search component; its InputValue supplies the search
        /// text for every grid reload.
        /// </summary>
        private Search SearchInput { get; set; }

        /// <summary>
        /// Category choices for the filter select, keyed by the enum's integer value with localized
        /// labels as display text; the keys follow PaymentCategoryType, so a new category needs an
        /// entry here to be filterable.
        /// </summary>
        private Dictionary<int, string> _paymentCategoryFilterValues { get; set; } = new()
            {
                { (int)PaymentCategoryType.Debt, LocalResources.sPublicDebts},
                { (int)PaymentCategoryType.Bill, LocalResources.sBills},
            };

        /// <summary>
        /// Sequence numbers restart at 0 inside each nested RenderFragment lambda because each
        /// fragment builds its own frame sequence.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ContentToolbar>(0);
            builder.AddComponentParameter(1, "FluidContainer", false);
            builder.AddComponentParameter(2, "PageTitle", LocalResources.sMyPayments);
            builder.CloseComponent();

            // The card Id set here is the same string the grid receives as ProcessingContainerId,
            // so renaming one without the other breaks that link.
            builder.OpenComponent<ContentLayout>(3);
            builder.AddComponentParameter(4, "FluidContainer", false);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<Card>(0);
                layout.AddComponentParameter(1, "Id", "payments-table-card");
                layout.AddComponentParameter(2, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(0);
                    card.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildHeader);
                    card.CloseComponent();

                    card.OpenComponent<CardBody>(2);
                    card.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildPaymentsTable);
                    card.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<CardTitle>(0);
            header.AddComponentParameter(1, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<Search>(0);
                title.AddComponentParameter(1, "Classes", new Enum[] { Width.w_45 });
                title.AddComponentParameter(2, "Placeholder", LocalResources.sSearchEPayments);
                // Reloads on every key-up with the current filters as well, so a search never
                // drops an applied category filter.
                title.AddComponentParameter(3, "OnKeyUp", EventCallback.Factory.Create<string>(this, async (string e) => { await ApplyFilterAndSearch(FilterMenuRef, SearchInput); }));
                title.AddComponentReferenceCapture(4, value => SearchInput = (Search)value);
                title.CloseComponent();
            }));
            header.CloseComponent();

            header.OpenComponent<CardToolbar>(2);
            header.AddComponentParameter(3, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Button>(0);
                toolbar.AddComponentParameter(1, "Color", ButtonColor.LightPrimary);
                toolbar.AddComponentParameter(2, "Text", GlobalResources.sFilter);
                toolbar.AddComponentParameter(3, "MenuTrigger", MenuTriggerKind.Click);
                toolbar.AddComponentParameter(4, "MenuPlacement", MenuPlacementKind.BottomEnd);
                toolbar.AddComponentParameter(5, "MenuStatic", true);
                // Null reference means the menu has not rendered yet and yields LightSuccess;
                // otherwise LightSuccess only when the sole filter key is "category". For example,
                // filters {category} gives LightSuccess, while no filters (count 0) or two keys
                // gives LightPrimary.
                toolbar.AddComponentParameter(6, "OnCustomColor", new Func<ButtonColor>(() => FilterMenuRef != null && (FilterMenuRef.Filters.Count != 1 || !FilterMenuRef.Filters.ContainsKey("category")) ? ButtonColor.LightPrimary : ButtonColor.LightSuccess));
                toolbar.AddComponentParameter(7, "ChildContent", (RenderFragment)(icon =>
                {
                    icon.AddContent(0, (MarkupString)KTTheme.GetIcon("filter", "fs-2"));
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<FilterMenu>(8);
                toolbar.AddComponentParameter(9, "Classes", new Enum[] { Width.w_47, Width.w_172 });
                // Apply and reset both route to the same reload path; reset first clears the
                // filter dictionary.
                toolbar.AddComponentParameter(10, "OnApply", EventCallback.Factory.Create<FilterMenu>(this, OnApplyFilter));
                toolbar.AddComponentParameter(11, "OnReset", EventCallback.Factory.Create<FilterMenu>(this, OnResetFilter));
                toolbar.AddComponentParameter(12, "Id", "bills-fmenu");
                toolbar.AddComponentParameter(13, "Body", (RenderFragment)BuildFilterBody);
                toolbar.AddComponentReferenceCapture(14, value => FilterMenuRef = (FilterMenu)value);
                toolbar.CloseComponent();
            }));
            header.CloseComponent();
        }

        /// <summary>
        /// Builds the single labelled category select shown inside the filter menu.
        /// </summary>
        private void BuildFilterBody(RenderTreeBuilder body)
        {
            body.OpenComponent<Div>(0);
            body.AddComponentParameter(1, "Classes", new Enum[] { Margin.mb_4 });
            body.AddComponentParameter(2, "ChildContent", (RenderFragment)(div =>
            {
                div.OpenComponent<Label>(0);
                div.AddComponentParameter(1, "Classes", new Enum[] { FormControlStyle.Solid, FontSize.Medium, FontWeight.Bold });
                div.AddComponentParameter(2, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(0, LocalResources.sCategory);
                    label.AddContent(1, ":");
                }));
                div.CloseComponent();

                div.OpenComponent<Select2<KeyValuePair<int, string>>>(3);
                div.AddComponentParameter(4, "Placeholder", LocalResources.sAll);
                // This column name is the key that the filter button's colour check looks for, so
                // the two strings must stay equal.
                div.AddComponentParameter(5, "FilterColumnName", "category");
                div.AddComponentParameter(6, "Data", _paymentCategoryFilterValues);
                div.AddComponentParameter(7, "HideOptions", false);
                div.AddComponentParameter(8, "AllowClear", true);
                div.AddComponentParameter(9, "HideSearch", true);
                div.AddComponentParameter(10, "MinWidth", WidthMin.min_w_40);
                div.CloseComponent();
            }));
            body.CloseComponent();
        }

        /// <summary>
        /// Configures the grid to load its rows from the given URL in pages of 25, with the card
        /// above used as the processing container.
        /// </summary>
        private void BuildPaymentsTable(RenderTreeBuilder body)
        {
            body.OpenComponent<Datatable<EPaymentGridDto>>(0);
            body.AddComponentParameter(1, "ServerSide", true);
            body.AddComponentParameter(2, "DataUrl", "/epayments/GetPaymentsGrid");
            body.AddComponentParameter(3, "KeyFieldname", "Id");
            body.AddComponentParameter(4, "PageLength", 25);
            body.AddComponentParameter(5, "ProcessingContainerId", "payments-table-card");
            body.AddComponentParameter(6, "MinHeight", "calc(100vh - 500px)");
            // If column indexes count from zero in declaration order, including the hidden
            // InstructionId column, index 4 is TransactionDate, so rows start newest first.
            body.AddComponentParameter(7, "Order", new OrderOptions[] { new OrderOptions { Direction = OrderKind.DESC, ColumnIndex = 4 } });
            body.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildPaymentColumns);
            body.AddComponentReferenceCapture(9, value => PaymentsTbl = (Datatable<EPaymentGridDto>)value);
            body.CloseComponent();
        }

        private void BuildPaymentColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<DataColumn>(0);
            // Hidden but still bound, so InstructionId remains part of each row's data.
            columns.AddComponentParameter(1, "Visible", false);
            columns.AddComponentParameter(2, "Data", nameof(EPaymentGridDto.InstructionId));
            columns.AddComponentParameter(3, "Width", 15);
            columns.CloseComponent();

            columns.OpenComponent<DataColumn>(4);
            columns.AddComponentParameter(5, "Title", LocalResources.sDescription);
            columns.AddComponentParameter(6, "Data", nameof(EPaymentGridDto.Description));
            columns.AddComponentParameter(7, "Searchable", true);
            columns.AddComponentParameter(8, "Significance", DataColumn.ColumnSignificance.Primary);
            columns.AddComponentParameter(9, "Width", 20);
            columns.CloseComponent();

            columns.OpenComponent<EnumDataColumn<PaymentCategoryType>>(10);
            columns.AddComponentParameter(11, "Title", LocalResources.sCategory);
            columns.AddComponentParameter(12, "Data", nameof(EPaymentGridDto.Category));
            columns.AddComponentParameter(13, "BadgeColor", BadgeColor.Light);
            columns.AddComponentParameter(14, "Width", 15);
            // Chooses the badge colour per row from its category: Debt gives LightPrimary, Bill
            // gives LightSuccess and any other value gives LightInfo; the incoming colour and data
            // arguments are not used.
            columns.AddComponentParameter(15, "OnDynamicBadgeColor", new Func<BadgeColor, string, object, BadgeColor>((BadgeColor bcolor, string data, object row) =>
            {
                var payment = row as EPaymentGridDto;
                switch (payment.Category)
                {
                    case PaymentCategoryType.Debt:
                        return BadgeColor.LightPrimary;

                    case PaymentCategoryType.Bill:
                        return BadgeColor.LightSuccess;

                    default:
                        return BadgeColor.LightInfo;
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<DataColumn>(16);
            columns.AddComponentParameter(17, "Title", LocalResources.sPaymentCode);
            columns.AddComponentParameter(18, "Data", nameof(EPaymentGridDto.PaymentRef));
            columns.AddComponentParameter(19, "Searchable", true);
            columns.AddComponentParameter(20, "Width", 15);
            columns.CloseComponent();

            columns.OpenComponent<DateDataColumn>(21);
            columns.AddComponentParameter(22, "Title", LocalResources.sTransactionDate);
            columns.AddComponentParameter(23, "Data", nameof(EPaymentGridDto.TransactionDate));
            columns.AddComponentParameter(24, "DateTimeFormat", "dd/MM/yyyy");
            columns.AddComponentParameter(25, "Significance", DataColumn.ColumnSignificance.Primary);
            columns.AddComponentParameter(26, "Width", 15);
            columns.CloseComponent();

            // Amount and commission both show a euro symbol with two decimals and are
            // right-aligned through the dt-right class.
            columns.OpenComponent<CurrencyDataColumn>(27);
            columns.AddComponentParameter(28, "Title", LocalResources.sAmount);
            columns.AddComponentParameter(29, "Data", nameof(EPaymentGridDto.Amount));
            columns.AddComponentParameter(30, "CurrencySymbol", "€");
            columns.AddComponentParameter(31, "Precision", 2);
            columns.AddComponentParameter(32, "Significance", DataColumn.ColumnSignificance.Primary);
            columns.AddComponentParameter(33, "ClassName", "dt-right");
            columns.AddComponentParameter(34, "Width", 15);
            columns.CloseComponent();

            columns.OpenComponent<CurrencyDataColumn>(35);
            columns.AddComponentParameter(36, "Title", LocalResources.sCommission);
            columns.AddComponentParameter(37, "Data", nameof(EPaymentGridDto.CommissionAmount));
            columns.AddComponentParameter(38, "CurrencySymbol", "€");
            columns.AddComponentParameter(39, "Precision", 2);
            columns.AddComponentParameter(40, "ClassName", "dt-right");
            columns.AddComponentParameter(41, "Width", 10);
            columns.CloseComponent();

            columns.OpenComponent<DataColumn>(42);
            columns.AddComponentParameter(43, "Title", LocalResources.sClearanceRef);
            columns.AddComponentParameter(44, "Data", nameof(EPaymentGridDto.ClearanceRef));
            columns.AddComponentParameter(45, "Width", 15);
            columns.CloseComponent();

            columns.OpenComponent<ActionMenuDataColumn>(46);
            columns.AddComponentParameter(47, "Width", 3);
            columns.AddComponentParameter(48, "ClassName", "dt-right");
            // Reacts only to the "download" action string declared in Actions below and ignores
            // clicks that carry no row, so a new action needs both an Actions entry and a branch
            // here.
            columns.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async (ActionMenuDataColumn.ActionMenuRenderArgs arg) =>
            {
                if (arg.MenuItem.Action == "download")
                {
                    var row = arg.Row != null ? arg.Row as EPaymentGridDto : null;
                    if (row != null)
                        await DownloadReceipt(row);
                }
            }));
            columns.AddComponentParameter(50, "Actions", new ActionMenuDataColumn.ActionMenu[]
            {
                new ActionMenuDataColumn.ActionMenu
                {
                    Action = "download",
                    Text = LocalResources.sDownload,
                    ShouldRender = new Func<DataColumn.RenderArgs, bool>((arg) => arg.Row != null)
                }
            });
            columns.CloseComponent();
        }

        /// <summary>
        /// Only awaits the base page's initialization; nothing page-specific is loaded here because
        /// the grid fetches its own data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Clears the filter dictionary before reloading, so the grid is left filtered by the
        /// search text alone.
        /// </summary>
        private async Task OnResetFilter(FilterMenu fmenu)
        {
            fmenu.Filters.Clear();

            await ApplyFilterAndSearch(fmenu, SearchInput);
        }

        private async Task OnApplyFilter(FilterMenu fmenu)
        {
            await ApplyFilterAndSearch(fmenu, SearchInput);
        }

        /// <summary>
        /// Single reload path for search and filters; it needs both the grid and search box
        /// references to be captured, which happens during the first render.
        /// </summary>
        private async Task ApplyFilterAndSearch(FilterMenu fmenu, Search search)
        {
            await PaymentsTbl.SearchTable(search.InputValue, fmenu.Filters);
        }

        /// <summary>
        /// Copies the displayed row into a receipt DTO, so the receipt only contains fields the
        /// grid row already carries, including ones that have no visible column.
        /// </summary>
        private async Task DownloadReceipt(EPaymentGridDto row)
        {
            var payment = new EPaymentReceiptDto()
                {
                    CustomerName = row.CustomerName,
                    Description = row.Description,
                    DebtorIBan = row.DebtorIBan,
                    PaymentRef = row.PaymentRef,
                    TransactionDate = row.TransactionDate,
                    Amount = row.Amount,
                    CommissionAmount = row.CommissionAmount,
                    ClearanceRef = row.ClearanceRef
                };

            // The file name is the description, an underscore, then the transaction date as
            // day-month-year joined by dashes rather than the grid's slashes, which would act as
            // path separators. A null TransactionDate makes the interpolated part empty, giving a
            // name such as "Rates_.pdf".
            await JS.InvokeVoidAsync("EpsPdfMakeComponent.download", EPaymentReceiptDto.GetDocDefinition(payment), $"{row.Description}_{row.TransactionDate?.ToString("dd-MM-yyyy")}.pdf");
        }
    }
}
