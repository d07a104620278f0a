/*
 * Renders a routed page that lists the active taxpayer's e-bill provider contracts from
 * "/ebills/providersList" in a ContactList and, for the selected contract, shows its details, an
 * open-amount card and a table of its bills. OnInitialized reads the contractId URL parameter, and
 * OnInitListEvent uses it to pick the first contract to select. Selecting a contract runs
 * OnSelectEvent, which refills the shared SupplierContractBillData list and reloads the bills
 * table. Dialogs are created once in BuildRenderTree, captured by reference and then opened from
 * the toolbar, the provider pane and the table's columns and menus. Their success callbacks reload
 * the contact list, and a payment also updates the bill in memory and reselects the same provider.
 */
using QuateNor.Shared.Models.EBills;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Supplier;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums;
using Common.Shared.Scrapers.Enums.Zenith;
using Metronic.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Metronic.Components.Modals;
using Metronic.Components.Containers;
using Metronic.Enums;
using Metronic.Layout.Content;
using Metronic.Layout.Models;
using QuateNor.Client.Widgets.Lists;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Shared.Resources;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Pages.Payroll;
using QuateNor.Client.Widgets.Dialogs.Ebills;
using QuateNor.Shared.Models;
using Metronic.Components.Typography;
using Metronic.Extensions;
using System.Threading;
using Microsoft.JSInterop;

namespace QuateNor.Client.Pages.EBills;

/// <summary>
/// Page for one taxpayer's e-bill contracts. Most of its state lives in the fields at the end of
/// the class, which the render helpers and the event handlers share.
/// </summary>
[Route("/ebills/providers/view")]
public class View : ActiveTaxpayerPage {
    /// <summary>
    /// Contract id from the URL, or null or empty when the parameter is absent. OnInitListEvent
    /// uses it to choose which contract is selected first.
    /// </summary>
    public string contractId { get; set; }
 
    /// <summary>
    /// Runs synchronously before the first render, so contractId and the breadcrumb sync type are
    /// already set when the page first builds its tree.
    /// </summary>
    protected override void OnInitialized() {
        base.OnInitialized();
        BreadcrumbSyncType = SyncType.Ebills;
        this.contractId = TenantState.GetUrlParam("contractId");
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Controls whether the EpsilonPay amount column of the bills table is visible.
        _hasEpsilonPay = await TenantState.HasEpsilonPay;
        // Tenants without e-bills are sent to the start page. The base initialization and the
        // EpsilonPay lookup have already run by this point.
        if (!await TenantState.HasEbills) {
            TenantState.NavigateTo("ebills/start", false, false);
        }
    }

    /// <summary>
    /// Builds the page directly on the render tree. Sequence numbers are fixed per call site, so
    /// the diff can match frames between renders. Each dialog is rendered once here, and its
    /// instance is stored through a reference capture for the handlers to use.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ContentToolbar>(0);
        __builder.AddComponentParameter(1, "PageTitle", LocalResources.sProvidersView);
        __builder.AddComponentParameter(2, "FluidContainer", false);
        __builder.AddComponentParameter(3, "Breadcrumbs", BreadcrumbSyncItems);
        __builder.AddAttribute(4, "ChildContent", new RenderFragment(toolbar => {
            toolbar.OpenComponent<Button>(5);
            // A new Guid is generated on every render, so the button's Id changes each time the
            // page renders.
            toolbar.AddComponentParameter(6, "Id", Guid.NewGuid().ToString());
            toolbar.AddComponentParameter(7, "Classes", new Enum[] { ButtonSize.Small });
            toolbar.AddComponentParameter(8, "Color", ButtonColor.Primary);
            toolbar.AddComponentParameter(9, "Text", LocalResources.sAdd);
            // Opens the contract-creation wizard. The wizard reference is captured further down in
            // this method, so it is already set by the time a user can click the rendered button.
            toolbar.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<Button>(this, () => _ebillsDialogWizard.Show()));
            toolbar.AddAttribute(11, "ChildContent", new RenderFragment(icon => icon.AddContent(12, new MarkupString(KTTheme.GetIcon("plus", "fs-2")))));
            toolbar.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<ContentLayout>(13);
        __builder.AddComponentParameter(14, "FluidContainer", false);
        __builder.AddAttribute(15, "ChildContent", new RenderFragment(layout => {
            // The list shows each provider's Title with its Category as a subtitle and an image
            // from ImagePath, or from ImageDarkPath in dark mode. It uses a 4 and 8 column split
            // between the list and the content pane.
            layout.OpenComponent<ContactList<ProvidersDto>>(16);
            layout.AddComponentParameter(17, "DataUrl", "/ebills/providersList");
            layout.AddComponentParameter(18, "TitleFieldname", "Title");
            layout.AddComponentParameter(19, "SubtitleFieldname", "Category");
            layout.AddComponentParameter(20, "HideSymbol", false);
            layout.AddComponentParameter(21, "ImageFieldname", "ImagePath");
            layout.AddComponentParameter(22, "ImageFieldnameDark", "ImageDarkPath");
            layout.AddComponentParameter(23, "ListColumns", 4);
            layout.AddComponentParameter(24, "ContentColumns", 8);
            layout.AddComponentParameter(25, "InfiniteScroll", false);
            layout.AddComponentParameter(26, "ShowDefaultSearchHeader", false);
            layout.AddComponentParameter(27, "SymbolStyle", Symbol.Image);
            // Raised by the list so the page can make its initial selection; OnInitListEvent
            // handles it.
            layout.AddComponentParameter(28, "OnInitList", EventCallback.Factory.Create(this, new Func<Task>(OnInitListEvent)));
            // Passed as a plain Func rather than an EventCallback. The ContactList awaits it when
            // an item is selected, and OnSelectEvent then fills the bills table.
            layout.AddComponentParameter(29, "OnSelectItem", new Func<ProvidersDto, CancellationToken, Task>(OnSelectEvent));
            layout.AddComponentParameter(30, "EmptyPaneHeight", "74vh");
            // The content pane is a template over the selected ProvidersDto, so BuildProviderPane
            // is run again for each contract shown.
            layout.AddAttribute(31, "ChildContent", new RenderFragment<ProvidersDto>(context => pane => BuildProviderPane(pane, context)));
            // The captured list is used by OnInitListEvent, by the dialog callbacks and by
            // OnWizardCloseWithSuccess.
            layout.AddComponentReferenceCapture(32, value => _contactList = value as ContactList<ProvidersDto>);
            layout.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<EbillsDialogWizard>(33);
        // After the wizard creates contracts, the list is reloaded so the new contracts appear.
        __builder.AddComponentParameter(34, "OnSuccessFullContractsCreation", EventCallback.Factory.Create(this, () => _contactList.Reload()));
        __builder.AddComponentReferenceCapture(35, value => _ebillsDialogWizard = value as EbillsDialogWizard);
        __builder.CloseComponent();

        // This wait dialog is passed to DownloadHandler on every bill download started by this
        // page.
        __builder.OpenComponent<PleaseWaitDialog>(36);
        __builder.AddComponentParameter(37, "Text", LocalResources.sDownloadDocumentWaitMessage);
        __builder.AddComponentReferenceCapture(38, value => UploadWaitDialog = value as PleaseWaitDialog);
        __builder.CloseComponent();

        __builder.OpenComponent<OtpDialog>(39);
        // The OTP dialog hands back the bill id once the code is submitted. The bill is then
        // downloaded and the list reloaded. If docId is null, the documentId query value is empty.
        __builder.AddComponentParameter(40, "OnSubmitForm", EventCallback.Factory.Create<Guid?>(this, async (Guid? docId) => {
            await DownloadHandler.DownloadFile($"/ebills/GetDownloadUrl?documentId={docId}", UploadWaitDialog, true);
            await _contactList.Reload();
        }));
        __builder.AddComponentReferenceCapture(41, value => _otpDialog = value as OtpDialog);
        __builder.CloseComponent();

        __builder.OpenComponent<AddFriendlyNameDialog>(42);
        // The list is reloaded first and the new name is written afterwards, so the name lands on
        // whichever item is selected once the reload has finished.
        __builder.AddComponentParameter(43, "OnSubmit", EventCallback.Factory.Create<string>(this, async (string FriendlyName) => {
            await _contactList.Reload();
            _contactList.SelectedItem.FriendlyName = FriendlyName;
        }));
        __builder.AddComponentReferenceCapture(44, value => _addFriendlyNameDialog = value as AddFriendlyNameDialog);
        __builder.CloseComponent();

        __builder.OpenComponent<BillPaymentsDialogWizard>(45);
        // The payment wizard reports the paid bill's id and amount as a tuple, and
        // OnWizardCloseWithSuccess receives it.
        __builder.AddComponentParameter(46, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, OnWizardCloseWithSuccess));
        __builder.AddComponentReferenceCapture(47, value => _billPaymentsDialogWizard = value as BillPaymentsDialogWizard);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Lays out one contract in a card. A row holds an 8-column details block and a 4-column
    /// colored card with the open amount, and the bills table sits below the row.
    /// </summary>
    private void BuildProviderPane(RenderTreeBuilder builder, ProvidersDto context) {
        builder.OpenComponent<CardBody>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(body => {
            body.OpenComponent<Div>(2);
            body.AddComponentParameter(3, "Classes", new Enum[] { GridContainer.Row, Gutter.X3, Gutter.Y4 });
            body.AddAttribute(4, "ChildContent", new RenderFragment(row => {
                row.OpenComponent<Div>(5);
                row.AddComponentParameter(6, "Classes", new Enum[] { GridContainer.Column8, Padding.BlockIsSmall, Margin.BottomIsSmall });
                row.AddAttribute(7, "ChildContent", new RenderFragment(details => {
                    details.OpenComponent<Div>(8);
                    details.AddComponentParameter(9, "Classes", new Enum[] { FontSize.Medium, FontWeight.Bolder, TextColor.Dark, Padding.AllIsSmaller, LineHeight.IsDefault, Display.Flex });
                    details.AddAttribute(10, "ChildContent", new RenderFragment(title => {
                        title.OpenComponent<Span>(11);
                        title.AddComponentParameter(12, "Classes", new Enum[] { TextTruncate.Default, Padding.BlockIsSmaller });
                        // A non-empty FriendlyName wins; otherwise the title is the provider name,
                        // a dash and the display name of the category.
                        title.AddAttribute(13, "ChildContent", new RenderFragment(name => name.AddContent(14, !String.IsNullOrEmpty(context.FriendlyName) ? context.FriendlyName : $"{context?.Provider} - {context?.Category.GetDisplayName()}")));
                        title.CloseComponent();
                        title.OpenComponent<Button>(15);
                        title.AddComponentParameter(16, "Classes", new Enum[] { ButtonActiveColor.Primary, ButtonSize.Small, Height.Default, Width.Default, ButtonColor.LightDark, ButtonProperties.Default, ButtonOutlineColor.Primary });
                        // The pencil button opens the friendly-name dialog with the contract id
                        // and its current name. The dialog's OnSubmit then reloads the list and
                        // applies the new name.
                        title.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<Button>(this, async () => await _addFriendlyNameDialog.Show(context?.Id, context?.FriendlyName)));
                        title.AddComponentParameter(18, "Tooltip", LocalResources.sClickToEditFriendlyName);
                        title.AddAttribute(19, "ChildContent", new RenderFragment(icon => icon.AddContent(20, new MarkupString(KTTheme.GetIcon("pencil", "fs-2")))));
                        title.CloseComponent();
                    }));
                    details.CloseComponent();
                    details.OpenComponent<Div>(21);
                    details.AddComponentParameter(22, "Classes", new Enum[] { TextColor.Muted, FontSize.Small });
                    details.AddAttribute(23, "ChildContent", new RenderFragment(lines => {
                        // Each detail row is given its own outer sequence number, because
                        // BuildDetailRow reuses the same inner numbers inside a region.
                        BuildDetailRow(lines, 24, LocalResources.sName, context?.ClientName);
                        BuildDetailRow(lines, 25, LocalResources.sAddress, context?.Address);
                        BuildDetailRow(lines, 26, LocalResources.sSupplyNumber, context?.SupplyNumber);
                        BuildDetailRow(lines, 27, LocalResources.sClientCode, context?.ClientCode);
                    }));
                    details.CloseComponent();
                }));
                row.CloseComponent();
                row.OpenComponent<Div>(28);
                row.AddComponentParameter(29, "Classes", new Enum[] { GridContainer.Column4 });
                row.AddAttribute(30, "ChildContent", new RenderFragment(side => {
                    side.OpenComponent<Card>(31);
                    side.AddComponentParameter(32, "Classes", new Enum[] { Margin.StartIsAuto, CardStretch.Y, Margin.StartIsAuto, TextColor.White });
                    // The card's color class is the Description of the contract's BackgroundColor
                    // value.
                    side.AddComponentParameter(33, "ExtraClasses", context?.BackgroundColor.GetDescription());
                    side.AddAttribute(34, "ChildContent", new RenderFragment(card => {
                        card.OpenComponent<CardBody>(35);
                        card.AddAttribute(36, "ChildContent", new RenderFragment(amount => BuildOpenAmount(amount, context)));
                        card.CloseComponent();
                    }));
                    side.CloseComponent();
                }));
                row.CloseComponent();
            }));
            body.CloseComponent();
            body.OpenComponent<Div>(37);
            body.AddComponentParameter(38, "Classes", new Enum[] { FlexLayout.Column });
            // The bills table for the contract fills the column below the details row.
            body.AddAttribute(39, "ChildContent", new RenderFragment(table => BuildBillsTable(table, context)));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a "label: value" line with the value in bold, using a non-breaking space after the
    /// colon. OpenRegion gives the inner sequence numbers 0 to 8 their own scope, so several calls
    /// can share one parent builder as long as each passes a different outer sequence.
    /// </summary>
    private static void BuildDetailRow(RenderTreeBuilder builder, int sequence, string label, object value) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Padding.RightIsSmall, TextWrap.NoWrap });
        builder.AddAttribute(2, "ChildContent", new RenderFragment(line => {
            line.AddContent(3, label);
            line.AddContent(4, ":\u00A0");
            line.OpenComponent<Span>(5);
            line.AddComponentParameter(6, "Classes", new Enum[] { TextColor.Dark, FontWeight.Bolder });
            line.AddAttribute(7, "ChildContent", new RenderFragment(text => text.AddContent(8, value)));
            line.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds three stacked blocks in the side card: a header with an info tooltip, the open amount
    /// in euros, and the end date of that amount.
    /// </summary>
    private static void BuildOpenAmount(RenderTreeBuilder builder, ProvidersDto context) {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { FontWeight.Bold, FontSize.Smaller, Margin.BottomIsSmallest, Display.Flex, AlignItems.IsCenter });
        builder.AddAttribute(2, "ChildContent", new RenderFragment(header => {
            header.AddContent(3, LocalResources.sOpenAmount);
            header.OpenComponent<Span>(4);
            header.AddComponentParameter(5, "Classes", new Enum[] { Margin.StartAuto, MarginNegative.LeftIsAuto, FontWeight.Bold, FontSize.Small });
            header.AddAttribute(6, "ChildContent", new RenderFragment(info => {
                info.OpenComponent<TooltipInfo>(7);
                info.AddComponentParameter(8, "Classes", new Enum[] { Cursor.Info });
                info.AddComponentParameter(9, "TooltipKind", TooltipKind.Info);
                info.AddComponentParameter(10, "TooltipIconFontSize", FontSize.Smaller);
                info.AddComponentParameter(11, "Tooltip", LocalResources.sEbillsOpenAmounTooltip);
                info.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(12);
        builder.AddComponentParameter(13, "Classes", new Enum[] { Padding.RightIsSmaller });
        builder.AddAttribute(14, "ChildContent", new RenderFragment(value => {
            value.OpenComponent<Span>(15);
            value.AddComponentParameter(16, "Classes", new Enum[] { FontSize.IsLargestSize, FontWeight.Bold, Margin.BottomIsSmaller });
            value.AddAttribute(17, "ChildContent", new RenderFragment(sum => {
                // Amounts at or below zero are shown as "0.00". For example, -12.5 prints 0.00 and
                // 37.4 prints 37.40. The decimal separator follows the current culture.
                sum.AddContent(18, context?.OpenAmount <= 0 ? 0.ToString("0.00") : context?.OpenAmount.ToString("0.00"));
                sum.AddContent(19, "\u00A0");
                sum.OpenComponent<Span>(20);
                sum.AddComponentParameter(21, "Classes", new Enum[] { FontSize.Huge, FontWeight.Bold });
                sum.AddAttribute(22, "ChildContent", new RenderFragment(symbol => symbol.AddMarkupContent(23, "€")));
                sum.CloseComponent();
            }));
            value.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(24);
        builder.AddComponentParameter(25, "Classes", new Enum[] { Display.Flex, AlignItems.IsCenter, JustifyContent.Center, Padding.TopIsSmallest });
        builder.AddAttribute(26, "ChildContent", new RenderFragment(end => {
            end.OpenComponent<Span>(27);
            end.AddComponentParameter(28, "Classes", new Enum[] { FontSize.Small, FontWeight.Bolder });
            end.AddAttribute(29, "ChildContent", new RenderFragment(date => {
                date.AddContent(30, LocalResources.sEnd);
                date.AddContent(31, ": ");
                // A missing expiry date prints "-". Otherwise the date prints day, month and year,
                // and the "/" separator follows the current culture.
                date.AddContent(32, context?.OpenAmountExpDate == null ? "-" : context?.OpenAmountExpDate?.ToString("dd/MM/yyyy"));
            }));
            end.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Binds the table to SupplierContractBillData, the list that OnSelectEvent clears and refills,
    /// and captures the table so handlers can reload it.
    /// </summary>
    private void BuildBillsTable(RenderTreeBuilder builder, ProvidersDto context) {
        builder.OpenComponent<Datatable<SupplierContractBillDto>>(0);
        builder.AddComponentParameter(1, "Data", SupplierContractBillData);
        // Column index 2 is the visible IssueDate column, because the two hidden date columns come
        // first. The default order is therefore newest issue date first.
        builder.AddComponentParameter(2, "Order", new OrderOptions[]{ new OrderOptions() {
            ColumnIndex = 2,
            Direction = OrderKind.Desc
        }});
        builder.AddComponentParameter(3, "KeyFieldname", "Id");
        builder.AddComponentParameter(4, "Height", "380px");
        builder.AddAttribute(5, "ChildContent", new RenderFragment(columns => {
            // Two hidden raw date columns sit at indexes 0 and 1. The formatted IssueDate and
            // DueDate columns point at them through OrderData "0" and "1".
            columns.OpenComponent<DateDataColumn>(6);
            columns.AddComponentParameter(7, "Title", LocalResources.sIssueDate);
            columns.AddComponentParameter(8, "Data", "IssueDate");
            columns.AddComponentParameter(9, "Visible", false);
            columns.CloseComponent();

            columns.OpenComponent<DateDataColumn>(10);
            columns.AddComponentParameter(11, "Title", LocalResources.sDueDate);
            columns.AddComponentParameter(12, "Data", "DueDate");
            columns.AddComponentParameter(13, "Visible", false);
            columns.CloseComponent();

            columns.OpenComponent<DateDataColumn>(14);
            columns.AddComponentParameter(15, "Title", LocalResources.sIssueDate);
            columns.AddComponentParameter(16, "Data", "IssueDate");
            columns.AddComponentParameter(17, "DateTimeFormat", "dd/MM/yyyy");
            columns.AddComponentParameter(18, "Width", 20);
            columns.AddComponentParameter(19, "OrderData", new[]{ "0" });
            columns.CloseComponent();

            columns.OpenComponent<EnumDataColumn<BillType>>(20);
            columns.AddComponentParameter(21, "Title", LocalResources.sType);
            columns.AddComponentParameter(22, "Data", "BillType");
            columns.AddComponentParameter(23, "Width", 20);
            columns.CloseComponent();

            // Shows the bill total. When the rule below allows it, the amount becomes a link that
            // opens the payment wizard for that bill.
            columns.OpenComponent<CurrencyDataColumn>(24);
            columns.AddComponentParameter(25, "Title", LocalResources.sOriginalDebt);
            columns.AddComponentParameter(26, "Data", "TotalAmount");
            columns.AddComponentParameter(27, "CurrencySymbol", "€");
            columns.AddComponentParameter(28, "Precision", 2);
            columns.AddComponentParameter(29, "Significance", DataColumn.ColumnSignificance.Inferior);
            columns.AddComponentParameter(30, "ClassName", "dt-right");
            columns.AddComponentParameter(31, "Width", 20);
            columns.AddComponentParameter(32, "CurrencyUrlTooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
            // A bill amount is clickable only when the bill is not Archive, its total is above
            // zero and it is not Paid. The same rule is repeated in the OnClick handler below and
            // in the EpsilonPay menu item's ShouldRender, so all three must change together.
            columns.AddComponentParameter(33, "OnEnableClick", new Func<DataColumn.RenderArgs, bool>(arg => arg.Row is SupplierContractBillDto && !(arg.Row as SupplierContractBillDto).Status.Equals(BillStatus.Archive) && (arg.Row as SupplierContractBillDto).TotalAmount > 0 && !(arg.Row as SupplierContractBillDto).Status.Equals(BillStatus.Paid)));
            // Re-checks the same conditions as OnEnableClick, then opens the payment wizard for
            // this single bill. It passes the supplier and client name from SelectedProvider, and
            // the bill's total, payment code and id.
            columns.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<CurrencyDataColumn.LinkRenderArgs>(this, async (CurrencyDataColumn.LinkRenderArgs arg) => {
                var current = arg.Row is SupplierContractBillDto ? (arg.Row as SupplierContractBillDto) : null;
                if (current != null) {
                    if (!(arg.Row as SupplierContractBillDto).Status.Equals(BillStatus.Archive) && (arg.Row as SupplierContractBillDto).TotalAmount > 0) {
                        if (!(arg.Row as SupplierContractBillDto).Status.Equals(BillStatus.Paid)) {
                            //Open PaymentWizard for this bill only
                            await _billPaymentsDialogWizard.Show(SelectedProvider.SupplierCompany, SelectedProvider.ClientName, current.TotalAmount, current.PaymentCode, current.Id);
                        }
                    }
                }
            }));
            columns.CloseComponent();

            // Visible due date, ordered through the hidden raw DueDate column at index 1.
            columns.OpenComponent<DateDataColumn>(35);
            columns.AddComponentParameter(36, "Title", LocalResources.sDueDate);
            columns.AddComponentParameter(37, "Data", "DueDate");
            columns.AddComponentParameter(38, "DateTimeFormat", "dd/MM/yyyy");
            columns.AddComponentParameter(39, "Width", 20);
            columns.AddComponentParameter(40, "OrderData", new[]{ "1" });
            columns.AddComponentParameter(41, "Significance", DataColumn.ColumnSignificance.Inferior);
            columns.CloseComponent();

            // Shows how much of each bill has been paid through EpsilonPay.
            // OnWizardCloseWithSuccess raises this value after a payment.
            columns.OpenComponent<CurrencyDataColumn>(42);
            columns.AddComponentParameter(43, "Title", "EpsilonPay");
            columns.AddComponentParameter(44, "Data", "EPayAmount");
            columns.AddComponentParameter(45, "CurrencySymbol", "€");
            columns.AddComponentParameter(46, "Precision", 2);
            columns.AddComponentParameter(47, "Width", 10);
            columns.AddComponentParameter(48, "Significance", DataColumn.ColumnSignificance.Inferior);
            columns.AddComponentParameter(49, "ClassName", "dt-right");
            columns.AddComponentParameter(50, "Visible", _hasEpsilonPay);
            columns.CloseComponent();

            // Status badges are not searchable. Their color comes from the mapping below rather
            // than from the fixed BadgeColor.
            columns.OpenComponent<EnumDataColumn<BillStatus>>(51);
            columns.AddComponentParameter(52, "Title", LocalResources.sStatus);
            columns.AddComponentParameter(53, "Data", "Status");
            columns.AddComponentParameter(54, "BadgeColor", BadgeColor.Dark);
            columns.AddComponentParameter(55, "Width", 10);
            columns.AddComponentParameter(56, "Searchable", false);
            // Maps each bill status to a badge color. Archive and PaidByEpsilonPay share the
            // secondary color, and any status not listed falls back to dark.
            columns.AddComponentParameter(57, "OnDynamicBadgeColor", new Func<BadgeColor, string, object, BadgeColor>((bcolor, data, row) => {
                switch((row as SupplierContractBillDto).Status) {
                    case BillStatus.Archive: case BillStatus.PaidByEpsilonPay:
                        return BadgeColor.Secondary;
                    case BillStatus.Paid:
                        return BadgeColor.Success;
                    case BillStatus.Pending:
                        return BadgeColor.Warning;
                    case BillStatus.Overdue:
                        return BadgeColor.Danger;
                    case BillStatus.PendingExpiring:
                        return BadgeColor.Info;
                    default:
                        return BadgeColor.Dark;
                }
            }));
            columns.CloseComponent();

            // Per-row action menu. The handler branches on the Action string of the menu item, and
            // the strings must match the Action values in the menu list below.
            columns.OpenComponent<ActionMenuDataColumn>(58);
            columns.AddComponentParameter(59, "Width", 3);
            columns.AddComponentParameter(60, "ClassName", "dt-right");
            columns.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async (ActionMenuDataColumn.ActionMenuRenderArgs arg) => {
                // Copies the bill's payment code through the browser clipboard API. A null or
                // empty code only shows an informational toast.
                if(arg.MenuItem.Action == "copyRFCode") {
                    var bill = arg.Row as SupplierContractBillDto;
                    var value = bill?.PaymentCode;
                    if (!string.IsNullOrEmpty(value))
                    {
                        await JS.InvokeVoidAsync("navigator.clipboard.writeText", value);
                        await Toast.ShowSuccess(LocalResources.sCopied);
                    } else {
                        await Toast.ShowInfo(LocalResources.sRFCodeNotFound);
                    }
                } else if (arg.MenuItem.Action == "EpsilonPay") {
                    var current = arg.Row is SupplierContractBillDto ? (arg.Row as SupplierContractBillDto) : null;
                    if (current != null) {
                        //Open PaymentWizard for this bill only
                        await _billPaymentsDialogWizard.Show(SelectedProvider.SupplierCompany, SelectedProvider.ClientName, current.TotalAmount, current.PaymentCode, current.Id);
                    }
                } else if (arg.MenuItem.Action == "view") {
                    var current = arg.Row is SupplierContractBillDto ? (arg.Row as SupplierContractBillDto) : null;
                    // The provider is matched by comparing its name string with the display name
                    // of SupplierCompany.Vodafone.
                    if (current != null && current.FileId == null && context.Provider == SupplierCompany.Vodafone.GetDisplayName()) {
                        //Validate OTP
                        if (!await Http.GetModel<bool>("eBills/VodafoneAuthWithOtp")) {
                            await _otpDialog.Show(current.Id);
                        } else {
                            await DownloadHandler.DownloadFile($"/ebills/GetDownloadUrl?documentId={current.Id}", UploadWaitDialog, true);
                        }
                    } else {
                        await DownloadHandler.DownloadFile($"/ebills/GetDownloadUrl?documentId={current.Id}", UploadWaitDialog, true);
                    }
                }
            }));
            // Three actions are offered. Only the EpsilonPay item has a ShouldRender condition;
            // copy and view appear on every row.
            columns.AddComponentParameter(62, "Actions", new ActionMenuDataColumn.ActionMenu[] {
                new ActionMenuDataColumn.ActionMenu() {
                    Action = "EpsilonPay",
                    Text = LocalResources.sPaymentWithEpsilonPay,
                    ShouldRender = arg => arg.Row is SupplierContractBillDto && (arg.Row as SupplierContractBillDto).Status != BillStatus.Archive && (arg.Row as SupplierContractBillDto).TotalAmount > 0 && (arg.Row as SupplierContractBillDto).Status != BillStatus.Paid
                },
                new ActionMenuDataColumn.ActionMenu() {
                    Action = "copyRFCode",
                    Text = LocalResources.sCopyRFCode
                },
                new ActionMenuDataColumn.ActionMenu() {
                    Action = "view",
                    Text = LocalResources.sDisplayBill
                }});
            columns.CloseComponent();
        }));
        // The captured table is reloaded by OnSelectEvent and OnWizardCloseWithSuccess, and its
        // Data is searched for the bill that was just paid.
        builder.AddComponentReferenceCapture(63, value => _billDetailListTbl = value as Datatable<SupplierContractBillDto>);
        builder.CloseComponent();
    }

    /// <summary>
    /// Applies a successful payment from the payment wizard to the bill shown in the table. The
    /// tuple carries the bill id and the amount just paid. The status check runs before the amount
    /// is added, so it compares the bill total against the previous EPayAmount plus the new
    /// payment. Example: total 50.00, earlier EPayAmount 20.00 and a payment of 30.00 give 50 &lt;=
    /// 50, so the status becomes PaidByEpsilonPay and EPayAmount becomes 50.00. A payment of 10.00
    /// leaves the status unchanged and EPayAmount at 30.00.
    /// </summary>
    private async Task OnWizardCloseWithSuccess((Guid, decimal) data) {
        //Change item's amount
        var bill = _billDetailListTbl?.Data?.FirstOrDefault(x => x.Id.Equals(data.Item1));
        if (bill != null) {
            //Set status
            if (bill.TotalAmount <= bill.EPayAmount + data.Item2) {
                bill.Status = BillStatus.PaidByEpsilonPay;
            }

            bill.EPayAmount = bill.EPayAmount + data.Item2;
        }
        // The table is reloaded to show the changed status and amount, and the contact list is
        // reloaded so the contract's figures are fetched again.
        await _billDetailListTbl.Reload();
        await _contactList.Reload();
        // The page waits 500 ms after the reload before reselecting the previously selected
        // provider by its id.
        await Task.Delay(500);
        var id = SelectedProvider.Id.ToString();
        await _contactList.SelectListItemById(id);
    }

    #region Methods

    /// <summary>
    /// With no contractId in the URL the first list item is selected; otherwise the item whose id
    /// matches the parameter is selected.
    /// </summary>
    private Task OnInitListEvent() {
        return String.IsNullOrEmpty(this.contractId) ? _contactList.SelectListItemByIndex(0) : _contactList.SelectListItemById(this.contractId);
    }

    /// <summary>
    /// Replaces the table rows with the provider's bills and then reloads the table. If the
    /// provider has no bills, the table is left empty and SelectedProvider keeps the previous
    /// provider.
    /// </summary>
    private async Task OnSelectEvent(ProvidersDto provider, CancellationToken cancellationToken) {
        // The list is cleared in place because the table's Data parameter holds this same
        // instance.
        SupplierContractBillData.Clear();
        if (provider.Bills.Any()) {
            SelectedProvider = provider;
            SupplierContractBillData.AddRange(provider.Bills);
        }
        await _billDetailListTbl.Reload();
    }

    #endregion

    #region Fields

    [Inject] private IDownloadHandler DownloadHandler { get; set; }

    /// <summary>
    /// Starts as an empty ProvidersDto, so the payment handlers read its fields from an object even
    /// before any provider with bills has been selected.
    /// </summary>
    private ProvidersDto SelectedProvider { get; set; } = new ProvidersDto();

    /// <summary>
    /// Row source shared with the bills table. OnSelectEvent fills it and OnWizardCloseWithSuccess
    /// edits its items.
    /// </summary>
    private List<SupplierContractBillDto> SupplierContractBillData { get; set; } = new List<SupplierContractBillDto>();
    /// <summary>
    /// Set by the reference capture in BuildBillsTable; it stays null until a provider pane has
    /// been rendered.
    /// </summary>
    private Datatable<SupplierContractBillDto> _billDetailListTbl { get; set; }
    /// <summary>
    /// Captured from the PleaseWaitDialog in BuildRenderTree and passed to every DownloadFile call.
    /// </summary>
    private PleaseWaitDialog UploadWaitDialog { get; set; }
    /// <summary>
    /// Payment wizard opened from the amount link and the EpsilonPay menu item; its success is
    /// handled by OnWizardCloseWithSuccess.
    /// </summary>
    private BillPaymentsDialogWizard _billPaymentsDialogWizard;
    private AddFriendlyNameDialog _addFriendlyNameDialog;
    private ContactList<ProvidersDto> _contactList;
    private EbillsDialogWizard _ebillsDialogWizard;
    /// <summary>
    /// Captured OTP dialog, opened for Vodafone bills that still need OTP authentication before
    /// download.
    /// </summary>
    private OtpDialog _otpDialog { get; set; }
    /// <summary>
    /// Copied from TenantState during initialization; only the EpsilonPay column's visibility reads
    /// it.
    /// </summary>
    private bool _hasEpsilonPay;
    #endregion
}
