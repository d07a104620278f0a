/*
 * Renders the e-bills list page as a hand-built Blazor render tree: a toolbar, then a card holding
 * a search box, a filter menu and a server-side bills table, then three dialogs for download
 * waiting, one-time-password entry and payment. On initialization it sends tenants without e-bills
 * to the start page and, while the filter menu is blocked, fetches the category and provider
 * dictionaries that feed two filter dropdowns. Typing in the search box, applying the filter menu
 * and resetting it all go through one method that hands the search text and the filter dictionary
 * to the table, which queries the server. Row actions open the payment wizard, download the bill
 * file (first asking for an OTP for some provider bills), or copy the RF code. The table is
 * reloaded after a successful payment and after an OTP-driven download. Handlers depend on
 * component references captured during rendering, so they only work once the first render has run.
 */
using Common.Localization;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums;
using Common.Shared.Scrapers.Enums.Zenith;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Layout.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using QuateNor.Client.Extensions;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Client.Widgets.Dialogs;
using QuateNor.Client.Widgets.Dialogs.Ebills;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;
using Common.Libs.Extensions;

namespace QuateNor.Client.Pages.EBills;

[Route("/ebills/bills")]
public class Bills : ActiveTaxpayerPage
{
    /// <summary>
    /// Performs every file download on this page, from both the view action and the OTP dialog's
    /// submit handler; each call also receives the wait dialog captured in BuildRenderTree.
    /// </summary>
    [Inject] IDownloadHandler DownloadHandler { get; set; } = null!;

    /// <summary>
    /// Set by the reference capture on the Datatable. It stays null until the first render, and
    /// every Reload and SearchTable call in the handlers depends on that capture having happened.
    /// </summary>
    public Datatable<EbillsListDto> billsListTbl { get; set; } = null!;
    private FilterMenu FilterMenuRef { get; set; } = null!;
    private Select2<PeriodFilter> issueDateFilter { get; set; } = null!;
    private Select2<PeriodFilter> dueDateFilter { get; set; } = null!;
    /// <summary>
    /// Shared by the issue-date and due-date selects. A Key shows up in the filter dictionary as
    /// text, so Key 0 is the "0" that the due-date default, the reset handler, the filter button
    /// colour check and the DueDate column's initial search all rely on. Renumbering or reordering
    /// these entries changes what all of those mean.
    /// </summary>
    private List<PeriodFilter> PeriodFilters { get; set; } =
    [
        new() { Key = 0, Value = LocalResources.sCurrentMonthBills },
        new() { Key = 1, Value = LocalResources.sCurrentYearBills }
    ];

    private Search SearchInput { get; set; } = null!;
    private PleaseWaitDialog UploadWaitDialog { get; set; } = null!;
    private OtpDialog _otpDialog { get; set; } = null!;
    private BillPaymentsDialogWizard _billPaymentsDialogWizard { get; set; } = null!;
    /// <summary>
    /// Provider dropdown data from OnInitializedAsync. It is null on the first render and stays
    /// null if the request returns null, which leaves the dropdown with no options.
    /// </summary>
    private Dictionary<int, string>? _supplierCompanyFilterValues { get; set; }
    /// <summary>
    /// Category dropdown data, loaded and handled the same way as the provider values.
    /// </summary>
    private Dictionary<int, string>? _supplierCategoryFilterValues { get; set; }
    private bool _hasEpsilonPay { get; set; }

    /// <summary>
    /// Sequence numbers only need to be unique and fixed within each builder, because Blazor's
    /// diffing matches frames by them. When adding a component, use unused numbers instead of
    /// renumbering existing frames or building numbers at run time, or diffs may mismatch and
    /// rebuild subtrees.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContentToolbar>(0);
        builder.AddComponentParameter(1, "FluidContainer", false);
        builder.AddComponentParameter(2, "PageTitle", LocalResources.sBillsList);
        builder.AddComponentParameter(3, "Breadcrumbs", BreadcrumbSyncItems);
        builder.CloseComponent();

        builder.OpenComponent<ContentLayout>(5);
        builder.AddComponentParameter(6, "FluidContainer", false);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<Card>(8);
            layout.AddComponentParameter(9, "Id", "bills-list-table-card");
            layout.AddAttribute(10, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(11);
                card.AddAttribute(12, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<CardTitle>(13);
                    header.AddAttribute(14, "ChildContent", (RenderFragment)(title =>
                    {
                        title.OpenComponent<Search>(15);
                        title.AddComponentParameter(16, "Classes", new Enum[] { Width.W250px });
                        title.AddComponentParameter(17, "Placeholder", LocalResources.sSearchEbills);
                        // Each key-up sends the current text together with the current filter
                        // dictionary, so every keystroke triggers a server query for the table.
                        title.AddComponentParameter(18, "OnKeyUp", EventCallback.Factory.Create<string>(this, async (string e) =>
                        {
                            await ApplyFilterAndSearch(FilterMenuRef, SearchInput);
                        }));
                        // SearchInput is read by the filter apply and reset handlers, so searching
                        // and filtering always travel together and neither one drops the other.
                        title.AddComponentReferenceCapture(19, value => SearchInput = (Search)value);
                        title.CloseComponent();
                    }));
                    header.CloseComponent();

                    header.OpenComponent<CardToolbar>(21);
                    header.AddAttribute(22, "ChildContent", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<Button>(23);
                        toolbar.AddComponentParameter(24, "Color", ButtonColor.LightPrimary);
                        toolbar.AddComponentParameter(25, "Text", GlobalResources.sFilter);
                        toolbar.AddComponentParameter(26, "MenuTrigger", MenuTriggerKind.Click);
                        toolbar.AddComponentParameter(27, "MenuPlacement", MenuPlacementKind.BottomEnd);
                        toolbar.AddComponentParameter(28, "MenuStatic", true);
                        // The button turns Primary whenever filters differ from the default. With
                        // only {dueDate: "0"} it stays LightPrimary. With {dueDate: "0", provider:
                        // "3"}, Count is 2 and it becomes Primary. An empty dictionary after a
                        // clear also gives Primary. The null check covers renders before
                        // FilterMenuRef is captured.
                        toolbar.AddComponentParameter(29, "OnCustomColor", new Func<ButtonColor>(() =>
                            FilterMenuRef == null || (FilterMenuRef.Filters.Count == 1 && FilterMenuRef.Filters.ContainsKey("dueDate") && FilterMenuRef.Filters["dueDate"] == "0")
                                ? ButtonColor.LightPrimary
                                : ButtonColor.Primary));
                        toolbar.AddAttribute(30, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddContent(31, new MarkupString(KTTheme.GetIcon("filter", "fs-2", "")));
                        }));
                        toolbar.CloseComponent();

                        // The Id "bills-fmenu" is also the element that OnInitializedAsync blocks
                        // and releases while the dropdown data loads, so the two strings must stay
                        // in sync.
                        toolbar.OpenComponent<FilterMenu>(33);
                        toolbar.AddComponentParameter(34, "Classes", new Enum[] { Width.W300px, Width.WMd325px });
                        toolbar.AddComponentParameter(35, "OnApply", EventCallback.Factory.Create<FilterMenu>(this, OnApplyFilter));
                        toolbar.AddComponentParameter(36, "OnReset", EventCallback.Factory.Create<FilterMenu>(this, OnResetFilter));
                        toolbar.AddComponentParameter(37, "Id", "bills-fmenu");
                        toolbar.AddAttribute(38, "Body", (RenderFragment)(body =>
                        {
                            body.OpenComponent<Div>(39);
                            body.AddComponentParameter(40, "Classes", new Enum[] { Margin.Mb10 });
                            body.AddAttribute(41, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Label>(42);
                                field.AddComponentParameter(43, "Classes", new Enum[] { FormControlStyle.FormLabel, FontSize.Fs5, FontWeight.FwSemibold });
                                field.AddAttribute(44, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(45, LocalResources.sProvider);
                                    label.AddContent(46, ":");
                                }));
                                field.CloseComponent();

                                // Multi-select over the provider dictionary. FilterName gives the
                                // key this selection takes in the filter dictionary sent to the
                                // table.
                                field.OpenComponent<Select2<KeyValuePair<int, string>>>(48);
                                field.AddComponentParameter(49, "Placeholder", LocalResources.sAll);
                                field.AddComponentParameter(50, "FilterName", "provider");
                                // The value is read at render time. Once OnInitializedAsync fills
                                // the dictionary, the component re-renders and passes the loaded
                                // data.
                                field.AddComponentParameter(51, "Datasource", _supplierCompanyFilterValues);
                                field.AddComponentParameter(52, "Multiple", true);
                                field.AddComponentParameter(53, "HideSearch", true);
                                field.AddComponentParameter(54, "AllowClear", true);
                                field.AddComponentParameter(55, "DropDownWidth", WidthMin.MinW200px);
                                field.CloseComponent();
                            }));
                            body.CloseComponent();

                            body.OpenComponent<Div>(57);
                            body.AddComponentParameter(58, "Classes", new Enum[] { Margin.Mb10 });
                            body.AddAttribute(59, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Label>(60);
                                field.AddComponentParameter(61, "Classes", new Enum[] { FormControlStyle.FormLabel, FontSize.Fs5, FontWeight.FwSemibold });
                                field.AddAttribute(62, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(63, LocalResources.sCategory);
                                    label.AddContent(64, ":");
                                }));
                                field.CloseComponent();

                                // Multi-select over the category dictionary, wired the same way as
                                // the provider select.
                                field.OpenComponent<Select2<KeyValuePair<int, string>>>(66);
                                field.AddComponentParameter(67, "Placeholder", LocalResources.sAll);
                                field.AddComponentParameter(68, "FilterName", "category");
                                field.AddComponentParameter(69, "Datasource", _supplierCategoryFilterValues);
                                field.AddComponentParameter(70, "Multiple", true);
                                field.AddComponentParameter(71, "HideSearch", true);
                                field.AddComponentParameter(72, "AllowClear", true);
                                field.AddComponentParameter(73, "DropDownWidth", WidthMin.MinW200px);
                                field.CloseComponent();
                            }));
                            body.CloseComponent();

                            body.OpenComponent<Div>(75);
                            body.AddComponentParameter(76, "Classes", new Enum[] { Margin.Mb10 });
                            body.AddAttribute(77, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Label>(78);
                                field.AddComponentParameter(79, "Classes", new Enum[] { FormControlStyle.FormLabel, FontSize.Fs5, FontWeight.FwSemibold });
                                field.AddAttribute(80, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(81, LocalResources.sIssueDate);
                                    label.AddContent(82, ":");
                                }));
                                field.CloseComponent();

                                // Issue-date period select with no default, so it starts empty and
                                // adds nothing to the filters until the user picks a period.
                                field.OpenComponent<Select2<PeriodFilter>>(84);
                                field.AddComponentParameter(85, "Placeholder", LocalResources.sAll);
                                field.AddComponentParameter(86, "FilterName", "issueDate");
                                field.AddComponentParameter(87, "Datasource", PeriodFilters);
                                field.AddComponentParameter(88, "HideSearch", true);
                                field.AddComponentParameter(89, "AllowClear", true);
                                field.AddComponentParameter(90, "DropDownWidth", WidthMin.MinW200px);
                                // Captured like the due-date select, but no code in this class
                                // uses issueDateFilter, so reset does not touch it beyond clearing
                                // the dictionary.
                                field.AddComponentReferenceCapture(91, value => issueDateFilter = (Select2<PeriodFilter>)value);
                                field.CloseComponent();
                            }));
                            body.CloseComponent();

                            body.OpenComponent<Div>(93);
                            body.AddComponentParameter(94, "Classes", new Enum[] { Margin.Mb10 });
                            body.AddAttribute(95, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Label>(96);
                                field.AddComponentParameter(97, "Classes", new Enum[] { FormControlStyle.FormLabel, FontSize.Fs5, FontWeight.FwSemibold });
                                field.AddAttribute(98, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(99, LocalResources.sDueDate);
                                    label.AddContent(100, ":");
                                }));
                                field.CloseComponent();

                                // The due-date select starts on Key 0, the first PeriodFilters
                                // entry. The column search "0" and OnResetFilter both return to
                                // that same state.
                                field.OpenComponent<Select2<PeriodFilter>>(102);
                                field.AddComponentParameter(103, "Placeholder", LocalResources.sAll);
                                field.AddComponentParameter(104, "FilterName", "dueDate");
                                field.AddComponentParameter(105, "Datasource", PeriodFilters);
                                field.AddComponentParameter(106, "DefaultValue", 0);
                                field.AddComponentParameter(107, "HideSearch", true);
                                field.AddComponentParameter(108, "AllowClear", true);
                                field.AddComponentParameter(109, "DropDownWidth", WidthMin.MinW200px);
                                field.AddComponentReferenceCapture(110, value => dueDateFilter = (Select2<PeriodFilter>)value);
                                field.CloseComponent();
                            }));
                            body.CloseComponent();
                        }));
                        toolbar.AddComponentReferenceCapture(111, value => FilterMenuRef = (FilterMenu)value);
                        toolbar.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(113);
                card.AddAttribute(114, "ChildContent", (RenderFragment)(cardBody =>
                {
                    // ServerSide with DataUrl means paging, sorting, searching and filtering are
                    // all sent to the server endpoint rather than applied to loaded rows.
                    cardBody.OpenComponent<Datatable<EbillsListDto>>(115);
                    cardBody.AddComponentParameter(116, "DataUrl", "/ebills/EBillsList");
                    cardBody.AddComponentParameter(117, "ServerSide", true);
                    // Counting columns in declaration order, hidden ones included, index 7 is
                    // DueDate: Provider 0, Description 1, Category 2, IssueDate 3, Type 4,
                    // TotalAmount 5, EvreRel 6, DueDate 7. Adding or removing a column before
                    // DueDate changes which column this sorts by.
                    cardBody.AddComponentParameter(118, "Order", new[] { new OrderOptions { ColumnIndex = 7, Direction = OrderKind.Desc } });
                    cardBody.AddComponentParameter(119, "KeyFieldname", "Id");
                    cardBody.AddComponentParameter(120, "PageLength", 10);
                    cardBody.AddComponentParameter(121, "ProcessingContainerId", "bills-list-table-card");
                    cardBody.AddComponentParameter(122, "MinHeight", "calc(100vh - 500px)");
                    cardBody.AddAttribute(123, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<DataColumn>(124);
                        columns.AddComponentParameter(125, "Title", LocalResources.sProvider);
                        columns.AddComponentParameter(126, "Data", "Provider");
                        columns.AddComponentParameter(127, "ClassName", "dt-center");
                        columns.AddComponentParameter(128, "Searchable", true);
                        columns.AddComponentParameter(129, "Width", 6);
                        // Replaces the provider text with an icon built from the row's Provider
                        // value; the row is cast to EbillsListDto and assumed non-null.
                        columns.AddComponentParameter(130, "OnRender", new Func<DataColumn.RenderArgs, string>(args =>
                            IconFromEnumExtension.GetProviderIconFromEnum((args.Row as EbillsListDto)!.Provider, "w-40px")));
                        columns.CloseComponent();

                        columns.OpenComponent<DataColumn>(132);
                        columns.AddComponentParameter(133, "Title", LocalResources.sDescription);
                        columns.AddComponentParameter(134, "Data", "Description");
                        columns.AddComponentParameter(135, "Width", 15);
                        columns.CloseComponent();

                        // Hidden, but it still sits in the column list and shifts later indexes,
                        // including the default sort index.
                        columns.OpenComponent<EnumDataColumn<ContractType>>(137);
                        columns.AddComponentParameter(138, "Title", LocalResources.sDescription);
                        columns.AddComponentParameter(139, "Data", "Category");
                        columns.AddComponentParameter(140, "Visible", false);
                        columns.CloseComponent();

                        columns.OpenComponent<DateDataColumn>(142);
                        columns.AddComponentParameter(143, "Title", LocalResources.sIssueDate);
                        columns.AddComponentParameter(144, "Data", "IssueDate");
                        columns.AddComponentParameter(145, "Searchable", false);
                        columns.AddComponentParameter(146, "DateTimeFormat", "dd/MM/yyyy");
                        columns.AddComponentParameter(147, "Significance", DataColumn.ColumnSignificance.High);
                        columns.AddComponentParameter(148, "Width", 15);
                        columns.CloseComponent();

                        columns.OpenComponent<EnumDataColumn<BillType>>(150);
                        columns.AddComponentParameter(151, "Title", LocalResources.sType);
                        columns.AddComponentParameter(152, "Data", "Type");
                        columns.AddComponentParameter(153, "Width", 15);
                        columns.CloseComponent();

                        columns.OpenComponent<CurrencyDataColumn>(155);
                        columns.AddComponentParameter(156, "Title", LocalResources.sAmount);
                        columns.AddComponentParameter(157, "Data", "TotalAmount");
                        columns.AddComponentParameter(158, "CurrencySymbol", "€");
                        columns.AddComponentParameter(159, "Precision", 2);
                        columns.AddComponentParameter(160, "Significance", DataColumn.ColumnSignificance.High);
                        columns.AddComponentParameter(161, "ClassName", "dt-right");
                        columns.AddComponentParameter(162, "Width", 15);
                        columns.AddComponentParameter(163, "CurrencyUrlTooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
                        // A bill can be paid only when it is neither Pending nor Paid and its
                        // amount is above zero. The same three conditions appear in the OnClick
                        // handler and in the EvreRel menu item's ShouldRender, so change all
                        // three together.
                        columns.AddComponentParameter(164, "OnEnableClick", new Func<DataColumn.RenderArgs, bool>(arg =>
                            arg.Row != null
                            && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Pending)
                            && (arg.Row as EbillsListDto)!.TotalAmount > 0
                            && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Paid)));
                        // The handler re-checks the payable conditions instead of trusting
                        // OnEnableClick. For an Overdue row of 12.50 the wizard opens; a row with
                        // amount 0 or status Paid does nothing. PendingExpiring and
                        // PaidByEpsilonPay pass, because only Pending and Paid are excluded.
                        columns.AddComponentParameter(165, "OnClick", EventCallback.Factory.Create<CurrencyDataColumn.LinkRenderArgs>(this, async (CurrencyDataColumn.LinkRenderArgs arg) =>
                        {
                            var bill = (EbillsListDto?)arg.Row;
                            if (bill != null
                                && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Pending)
                                && (arg.Row as EbillsListDto)!.TotalAmount > 0
                                && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Paid))
                            {
                                // The wizard receives the bill's provider, client name, total,
                                // payment code and id. Its OnSuccess callback reloads the table
                                // afterwards.
                                await _billPaymentsDialogWizard.Show(bill.Provider, bill.ClientName, bill.TotalAmount, bill.PaymentCode, bill.Id);
                            }
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<CurrencyDataColumn>(167);
                        columns.AddComponentParameter(168, "Title", "EvreRel");
                        columns.AddComponentParameter(169, "Data", "EPayAmount");
                        columns.AddComponentParameter(170, "CurrencySymbol", "€");
                        columns.AddComponentParameter(171, "Precision", 2);
                        columns.AddComponentParameter(172, "Width", 10);
                        columns.AddComponentParameter(173, "Significance", DataColumn.ColumnSignificance.High);
                        columns.AddComponentParameter(174, "ClassName", "dt-right");
                        // _hasEpsilonPay is read each render. It is false on the first render and
                        // becomes true only after OnInitializedAsync loads it and the page
                        // re-renders.
                        columns.AddComponentParameter(175, "Visible", _hasEpsilonPay);
                        columns.CloseComponent();

                        columns.OpenComponent<DateDataColumn>(177);
                        columns.AddComponentParameter(178, "Title", LocalResources.sDueDate);
                        columns.AddComponentParameter(179, "Data", "DueDate");
                        columns.AddComponentParameter(180, "Searchable", false);
                        columns.AddComponentParameter(181, "DateTimeFormat", "dd/MM/yyyy");
                        columns.AddComponentParameter(182, "Significance", DataColumn.ColumnSignificance.High);
                        // An initial column search of "0" makes the first server query use the
                        // same current-period due-date filter that the select shows by default.
                        columns.AddComponentParameter(183, "Search", new SearchOptions { Search = "0" });
                        columns.AddComponentParameter(184, "Width", 15);
                        columns.CloseComponent();

                        columns.OpenComponent<EnumDataColumn<BillStatus>>(186);
                        columns.AddComponentParameter(187, "Title", LocalResources.sStatus);
                        columns.AddComponentParameter(188, "Data", "Status");
                        columns.AddComponentParameter(189, "BadgeColor", BadgeColor.Light);
                        columns.AddComponentParameter(190, "Width", 15);
                        columns.AddComponentParameter(191, "Searchable", false);
                        // Badge colour depends on the row's Status, not on the rendered text.
                        // Pending and PendingExpiring share Warning. Any status not listed, and
                        // the incoming bcolor, falls back to Light.
                        columns.AddComponentParameter(192, "OnDynamicBadgeColor", new Func<BadgeColor, string, object, BadgeColor>((bcolor, data, row) =>
                            (row as EbillsListDto)!.Status switch
                            {
                                BillStatus.Pending or BillStatus.PendingExpiring => BadgeColor.Warning,
                                BillStatus.Paid => BadgeColor.Success,
                                BillStatus.Archive => BadgeColor.Primary,
                                BillStatus.Overdue => BadgeColor.Danger,
                                BillStatus.PaidByEpsilonPay => BadgeColor.Info,
                                _ => BadgeColor.Light
                            }));
                        columns.CloseComponent();

                        columns.OpenComponent<ActionMenuDataColumn>(194);
                        columns.AddComponentParameter(195, "Width", 3);
                        columns.AddComponentParameter(196, "ClassName", "dt-right");
                        columns.AddComponentParameter(197, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, OnActionMenuClick));
                        // Each Action string is matched in OnActionMenuClick, so renaming one here
                        // means renaming its branch there. EvreRel renders only for payable rows;
                        // copyRFCode and view have no ShouldRender, so they appear on every row.
                        columns.AddComponentParameter(198, "Actions", new[]
                        {
                            new ActionMenuDataColumn.ActionMenu
                            {
                                Action = "EvreRel",
                                Text = LocalResources.sPaymentWithEpsilonPay,
                                ShouldRender = arg =>
                                    arg.Row != null
                                    && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Pending)
                                    && (arg.Row as EbillsListDto)!.TotalAmount > 0
                                    && !(arg.Row as EbillsListDto)!.Status.Equals(BillStatus.Paid)
                            },
                            new ActionMenuDataColumn.ActionMenu { Action = "copyRFCode", Text = LocalResources.sCopyRFCode },
                            new ActionMenuDataColumn.ActionMenu { Action = "view", Text = LocalResources.sDisplayBill }
                        });
                        columns.CloseComponent();
                    }));
                    cardBody.AddComponentReferenceCapture(199, value => billsListTbl = (Datatable<EbillsListDto>)value);
                    cardBody.CloseComponent();
                }));
                card.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();

        // The wait dialog captured here is passed to each DownloadFile call while a bill file is
        // fetched.
        builder.OpenComponent<PleaseWaitDialog>(201);
        builder.AddComponentParameter(202, "Text", LocalResources.sDownloadDocumentWaitMessage);
        builder.AddComponentReferenceCapture(203, value => UploadWaitDialog = (PleaseWaitDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<OtpDialog>(205);
        // Runs after the user submits the OTP. The dialog passes back the bill id given to Show,
        // and that id builds the download URL. The table is then reloaded so its rows are
        // refetched from the server.
        builder.AddComponentParameter(206, "OnSubmitForm", EventCallback.Factory.Create<Guid?>(this, async (Guid? docId) =>
        {
            await DownloadHandler.DownloadFile($"/ebills/GetDownloadUrl?documentId={docId}", UploadWaitDialog, true);
            await billsListTbl.Reload();
        }));
        builder.AddComponentReferenceCapture(207, value => _otpDialog = (OtpDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<BillPaymentsDialogWizard>(209);
        // The payment wizard's success tuple carries an id and an amount. The handler ignores both
        // and only reloads the table.
        builder.AddComponentParameter(210, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, OnWizardCloseWithSuccess));
        builder.AddComponentReferenceCapture(211, value => _billPaymentsDialogWizard = (BillPaymentsDialogWizard)value);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Set after base.OnInitialized, so this value replaces whatever the base class sets during
        // its own initialization.
        BreadcrumbSyncType = SyncType.UpdateBills;
    }

    /// <summary>
    /// The payload is not used. A full reload refetches the current page with the active search and
    /// filters so the paid row's status updates.
    /// </summary>
    private async Task OnWizardCloseWithSuccess((Guid Id, decimal amount) data)
    {
        await billsListTbl.Reload();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Both tenant flags are awaited before any navigation or data loading. _hasEpsilonPay is
        // stored for the EvreRel column.
        var hasEbills = await TenantState.HasEbills;
        // This flag controls whether the EvreRel amount column is visible.
        _hasEpsilonPay = await TenantState.HasEpsilonPay;
        
        // The method does not return after navigating, so the filter block and both dictionary
        // requests below still run for tenants without e-bills.
        if (!hasEbills) TenantState.NavigateTo("ebills/start", false);

        // Blocks the filter menu so it cannot be used while its dropdown data is still empty.
        await BlockUI.Block("bills-fmenu");

        try
        {
            // Category is fetched before provider. If the category call throws, the provider call
            // is skipped and the exception is rethrown unchanged, while finally still releases the
            // block so the menu is not left locked.
            await GetSupplierCategoryFilter();
            await GetSupplierCompanyFilter();
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            await BlockUI.Release("bills-fmenu");
        }
    }

    /// <summary>
    /// Dispatches on the menu item's Action string. An Action matching none of the three branches
    /// does nothing.
    /// </summary>
    private async Task OnActionMenuClick(ActionMenuDataColumn.ActionMenuRenderArgs arg)
    {
        if (arg.MenuItem.Action == "EvreRel")
        {
            // Opens the same payment wizard with the same arguments as the amount column's link.
            // The payable conditions are enforced here only by the menu item's ShouldRender.
            var bill = (EbillsListDto?)arg.Row;
            if (bill != null)
                await _billPaymentsDialogWizard.Show(bill.Provider, bill.ClientName, bill.TotalAmount, bill.PaymentCode, bill.Id);
        }
        else if (arg.MenuItem.Action == "view")
        {
            var bill = (EbillsListDto?)arg.Row;
            // An OTP may be needed only when the bill has no stored file and its provider is this
            // specific SupplierCompany value. Every other bill goes straight to the download
            // below.
            if (bill != null && !bill.FileId.HasValue && bill.Provider == SupplierCompany.Vodafone)
            {
                // The server reports whether an OTP-authenticated session already exists. If it
                // does, the download proceeds without a dialog.
                var isAuthenticated = await Http.GetModel<bool>("eBills/VodafoneAuthWithOtp");
                if (!isAuthenticated)
                {
                    // Returns without downloading. The download then happens in the OtpDialog's
                    // OnSubmitForm once the user enters the code, using the id passed here.
                    await _otpDialog.Show(bill.Id);
                    return;
                }
            }

            // The bill id goes into the query string of the download URL endpoint, and the handler
            // is given the wait dialog to show.
            await DownloadHandler.DownloadFile($"/ebills/GetDownloadUrl?documentId={bill!.Id}", UploadWaitDialog, true);
        }
        else if (arg.MenuItem.Action == "copyRFCode")
        {
            // The null-conditional cast means a missing row or a missing code both end up in the
            // info toast branch.
            var rfCode = (arg.Row as EbillsListDto)?.PaymentCode;
            if (!string.IsNullOrEmpty(rfCode))
            {
                // Uses the browser Clipboard API through JS interop. The success toast is shown
                // only after the write call returns without throwing.
                await JS.InvokeVoidAsync("navigator.clipboard.writeText", rfCode);
                await Toast.ShowSuccess(LocalResources.sCopied);
            }
            else
            {
                await Toast.ShowInfo(LocalResources.sRFCodeNotFound);
            }
        }
    }

    /// <summary>
    /// Restores the default filter state. After this, Filters is exactly {dueDate: "0"}, which
    /// turns the filter button back to LightPrimary.
    /// </summary>
    private async Task OnResetFilter(FilterMenu fmenu)
    {
        fmenu.Filters.Clear();
        fmenu.Filters.Add("dueDate", "0");

        // Updates the visible due-date select to the first period (Key 0) so the UI matches the
        // dictionary set above. The other selects are not updated here.
        await dueDateFilter.SetSelectedItems(new[] {PeriodFilters.First()});

        // Re-runs the query immediately, keeping the current search text, so the table reflects
        // the reset without a separate apply.
        await ApplyFilterAndSearch(fmenu, SearchInput);
    }

    private async Task OnApplyFilter(FilterMenu fmenu)
    {
        await ApplyFilterAndSearch(fmenu, SearchInput);
    }

    /// <summary>
    /// The single path to the table's search: the text box value and the whole filter dictionary
    /// are always sent together, so a filter change keeps the typed search and vice versa.
    /// </summary>
    private async Task ApplyFilterAndSearch(FilterMenu fmenu, Search search)
    {
        await billsListTbl.SearchTable(search.InputValue, fmenu.Filters);
    }

    /// <summary>
    /// Fetches the provider id-to-name map. A null response leaves the previous value, null on
    /// first load, in place.
    /// </summary>
    private async Task GetSupplierCompanyFilter()
    {
        var filterValues =
            await Http.GetModel<Dictionary<int, string>>("ebills/supplier-company-filter");
        if (filterValues != null)
            _supplierCompanyFilterValues = filterValues;
    }

    /// <summary>
    /// Same fetch pattern for the category map, with the same null handling.
    /// </summary>
    private async Task GetSupplierCategoryFilter()
    {
        var filterValues =
            await Http.GetModel<Dictionary<int, string>>("ebills/supplier-category-filter");
        if (filterValues != null)
            _supplierCategoryFilterValues = filterValues;
    }

    /// <summary>
    /// Option type for the period selects: Key is what filtering uses and Value is the localized
    /// label shown in the dropdown.
    /// </summary>
    private class PeriodFilter
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
}
