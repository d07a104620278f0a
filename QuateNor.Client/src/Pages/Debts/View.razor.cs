/*
 * Shows a two-pane page of debts. The left pane is a list loaded from "/debts/DebtsContactList".
 * The right pane shows the selected debt's details, a repayment progress bar and a table of its
 * installments. OnInitialized reads the debtId and status URL parameters, and OnInitListEvent uses
 * them to filter the list and pick the first selection. OnSelectEvent only records the chosen debt
 * and resets the installment dropdown. The actual fetch is FilterDebtInstallments, which that
 * dropdown's OnSelect calls, as do the payment, mark-paid and mark-unpaid paths. All handlers
 * share DetailPageDto, DebtInstallments and component references captured during rendering, so
 * none of them can run before the first render.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums.Keao;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Layout.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Widgets.Cards;
using QuateNor.Client.Widgets.Dialogs.Debts;
using QuateNor.Client.Widgets.Lists;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Debts
{
    /// <summary>
    /// Reached as /debts/view. It takes optional query parameters debtId and status, which are read
    /// in OnInitialized.
    /// </summary>
    [Route("/debts/view")]
    public class View : ActiveTaxpayerPage
    {
        /// <summary>
        /// One instance lives for the whole page. FilterDebtInstallments copies fetched fields into
        /// it instead of replacing it, and RenderDebtDetails reads these fields. Before the first
        /// fetch the details render default values.
        /// </summary>
        private DebtsViewPageDto DetailPageDto { get; set; } = new();
        /// <summary>
        /// Bound as the table's Data. FilterDebtInstallments clears and refills it in place, and
        /// OnWizardCloseWithSuccess and MarkAsPaid change rows in it before the table reloads.
        /// </summary>
        private List<DebtInstallmentDto> DebtInstallments { get; set; } = new();
        /// <summary>
        /// Set once from the debtId query parameter. An empty or missing value means no particular
        /// debt was requested.
        /// </summary>
        private string DebtId { get; set; }
        /// <summary>
        /// Set once from the status query parameter. It is only ever compared with "2", the key of
        /// the open option in the debt status dropdown.
        /// </summary>
        private string Status { get; set; }
        /// <summary>
        /// Captured at sequence 202, so it is null until the first render completes.
        /// </summary>
        private DebtsPaymentsDialogWizard _debtsPaymentsDialogWizard;
        private Select2<KeyValuePair<int, string>> _debtListStatus { get; set; }
        private Select2<KeyValuePair<int, string>> _installmentsStatus { get; set; }
        /// <summary>
        /// Null until the list reports a selection. While it is null, FilterDebtInstallments does
        /// nothing.
        /// </summary>
        private DebtsViewPageDto SelectedDebtsViewPage { get; set; }
        /// <summary>
        /// Percentage, CurrentValue and MaxValue feed the progress bar and are recomputed on every
        /// successful fetch in FilterDebtInstallments.
        /// </summary>
        private decimal Percentage { get; set; }
        private string CurrentValue { get; set; }
        private string MaxValue { get; set; }
        /// <summary>
        /// Stays false until OnInitListEvent finishes. The debt status dropdown reads it through a
        /// delegate and stays disabled until then.
        /// </summary>
        private bool _firstInited = false;
        /// <summary>
        /// Captured at sequence 198. The toolbar dropdown handler and OnInitListEvent call filter
        /// and selection methods on it.
        /// </summary>
        private ContactList<DebtsViewPageDto> _contactList;
        /// <summary>
        /// The installments table. It is reloaded after every change to DebtInstallments so it
        /// picks up the new rows or statuses.
        /// </summary>
        private Metronic.Components.Forms.Datatable<DebtInstallmentDto> _debtDetailListTbl;
        /// <summary>
        /// Filled in OnInitializedAsync from TenantState. It only decides whether the
        /// online-payment amount column is visible.
        /// </summary>
        private bool _hasEpsilonPay { get; set; }

        /// <summary>
        /// Builds three top-level components in order: the toolbar with the debt status dropdown,
        /// the layout holding the contact list, and the payment wizard dialog. Sequence numbers are
        /// fixed literals and must stay unique and stable between renders, because Blazor uses them
        /// to match old and new render trees. Numbers 34 to 197 are used by RenderDebtDetails and
        /// RenderInstallmentsTable, which render inside the contact list's child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ContentToolbar>(0);
            builder.AddComponentParameter(1, "FluidContainer", false);
            builder.AddComponentParameter(2, "PageTitle", LocalResources.sDebtsView);
            builder.AddComponentParameter(3, "Breadcrumbs", BreadcrumbSyncItems);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Div>(5);
                toolbar.AddAttribute(6, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<Select2<KeyValuePair<int, string>>>(7);
                    // Chooses "2" (open) when no debtId was given or the status parameter is "2",
                    // and "0" (all) otherwise. For example, ?debtId=x with no status gives "0".
                    // This matches OnInitListEvent, which applies the open filter in exactly the
                    // same cases.
                    container.AddComponentParameter(8, "DefaultValue", string.IsNullOrEmpty(DebtId) || Status == "2" ? "2" : "0");
                    container.AddComponentParameter(9, "SelectWidth", Width.W175px);
                    container.AddComponentParameter(10, "DropDownWidth", WidthMin.MinW175px);
                    container.AddComponentParameter(11, "HideSearch", true);
                    // Passed as a delegate so the disabled state is re-read from _firstInited
                    // rather than fixed at the value it had when the tree was built.
                    container.AddComponentParameter(12, "DisableControl", (Func<bool>)(() => !_firstInited));
                    container.AddComponentParameter(13, "Datasource", new Dictionary<int, string>
                    {
                        { 0, LocalResources.sRegulatedStatusAll },
                        { 2, LocalResources.sRegulatedStatusOpen }
                    });
                    // Key 2 filters the contact list to status "2". Key 0 removes the filter. The
                    // work runs through Task.Run, so later UI updates in this chain go through
                    // InvokeAsync.
                    container.AddComponentParameter(14, "OnSelect", EventCallback.Factory.Create<KeyValuePair<int, string>>(this, async itm =>
                    {
                        await Task.Run(async () =>
                        {
                            if (itm.Key == 2)
                            {
                                await _contactList.SetFilter("status", "2");
                                // After filtering, a selected debt that is not Open no longer
                                // matches the list, so the first row is selected instead. That new
                                // selection reaches OnSelectEvent.
                                if (_contactList.SelectedItem.Status != RegulatedStatus.Open)
                                {
                                    await _contactList.SelectListItemByIndex(0);
                                }
                            }
                            else
                            {
                                await _contactList.RemoveFilter("status");
                            }
                        });
                    }));
                    container.AddComponentReferenceCapture(15, value => _debtListStatus = (Select2<KeyValuePair<int, string>>)value);
                    container.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<ContentLayout>(17);
            builder.AddComponentParameter(18, "FluidContainer", false);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(layout =>
            {
                // The list loads its rows from DataUrl, and the title, subtitle and image fields
                // are named by string. Those strings must match property names on
                // DebtsViewPageDto.
                layout.OpenComponent<ContactList<DebtsViewPageDto>>(20);
                layout.AddComponentParameter(21, "DataUrl", "/debts/DebtsContactList");
                layout.AddComponentParameter(22, "TitleFieldname", "Description");
                layout.AddComponentParameter(23, "SubtitleFieldname", "Status");
                layout.AddComponentParameter(24, "HideSymbol", false);
                layout.AddComponentParameter(25, "ImageFieldname", "ImagePath");
                layout.AddComponentParameter(26, "ImageFieldnameDark", "ImageDarkPath");
                layout.AddComponentParameter(27, "SymbolStyle", Symbol.Circle);
                layout.AddComponentParameter(28, "ListColumns", 4);
                layout.AddComponentParameter(29, "ContentColumns", 8);
                // Called with the newly chosen row. It is passed as a plain delegate rather than
                // an EventCallback.
                layout.AddComponentParameter(30, "OnSelectItem", (Func<DebtsViewPageDto, CancellationToken, Task>)OnSelectEvent);
                // Runs OnInitListEvent once the list has loaded, which is where the first
                // selection is made.
                layout.AddComponentParameter(31, "OnInitList", EventCallback.Factory.Create(this, OnInitListEvent));
                layout.AddComponentParameter(32, "EmptyPaneHeight", "74vh");
                // The fragment ignores the row passed in as context. The right pane always shows
                // DetailPageDto, which only FilterDebtInstallments fills.
                layout.AddAttribute(33, "ChildContent", (RenderFragment<DebtsViewPageDto>)(context => RenderDebtDetails));
                layout.AddComponentReferenceCapture(198, value => _contactList = (ContactList<DebtsViewPageDto>)value);
                layout.CloseComponent();
            }));
            builder.CloseComponent();

            // OnSuccess delivers a tuple of (installment Id, amount paid) to
            // OnWizardCloseWithSuccess.
            builder.OpenComponent<DebtsPaymentsDialogWizard>(200);
            builder.AddComponentParameter(201, "OnSuccess", EventCallback.Factory.Create<(Guid, decimal)>(this, OnWizardCloseWithSuccess));
            builder.AddComponentReferenceCapture(202, value => _debtsPaymentsDialogWizard = (DebtsPaymentsDialogWizard)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the right pane. The top row puts the description and facts in 8 of 12 grid
        /// columns and the progress bar in the other 4. Below them come the payments plan header
        /// with its installment filter and the installments table.
        /// </summary>
        private void RenderDebtDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardBody>(34);
            // This Id must stay identical to the one passed to BlockUI.Block and BlockUI.Release
            // in FilterDebtInstallments, which overlays this card while it loads.
            builder.AddComponentParameter(35, "Id", "ContactList-CardBody-Debt-Id");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<Div>(37);
                body.AddComponentParameter(38, "Classes", new Enum[] { GridContainer.Row, Gutter.G5, Gutter.Gy5 });
                body.AddAttribute(39, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Div>(40);
                    row.AddComponentParameter(41, "Classes", new Enum[] { GridContainer.ColLg8, Padding.Pe5, Margin.MbLg0 });
                    row.AddAttribute(42, "ChildContent", (RenderFragment)(info =>
                    {
                        info.OpenComponent<Div>(43);
                        info.AddComponentParameter(44, "Classes", new Enum[] { FontSize.Fs2, FontWeight.Bold, TextColor.Gray800, Padding.Pb2, LineHeight.Lh1, TextTruncate.TextTruncate });
                        info.AddAttribute(45, "ChildContent", (RenderFragment)(title => title.AddContent(46, DetailPageDto.Description)));
                        info.CloseComponent();

                        info.OpenComponent<Div>(48);
                        info.AddComponentParameter(49, "Classes", new Enum[] { TextColor.Muted, FontSize.Fs6 });
                        info.AddAttribute(50, "ChildContent", (RenderFragment)(lines =>
                        {
                            lines.OpenComponent<Div>(51);
                            lines.AddComponentParameter(52, "Classes", new Enum[] { Padding.Py1, TextWrap.Nowrap });
                            lines.AddAttribute(53, "ChildContent", (RenderFragment)(line =>
                            {
                                line.AddContent(54, LocalResources.sSource);
                                line.AddContent(55, ": ");
                                line.OpenComponent<Span>(56);
                                line.AddComponentParameter(57, "Classes", new Enum[] { TextColor.Gray800, FontWeight.Bold });
                                // Shows the debt type through its display name, so the wording
                                // comes from the enum's metadata.
                                line.AddAttribute(58, "ChildContent", (RenderFragment)(value => value.AddContent(59, DetailPageDto.Type.GetDisplayName())));
                                line.CloseComponent();
                            }));
                            lines.CloseComponent();

                            lines.OpenComponent<Div>(61);
                            lines.AddComponentParameter(62, "Classes", new Enum[] { Padding.Py1, TextWrap.Nowrap });
                            lines.AddAttribute(63, "ChildContent", (RenderFragment)(line =>
                            {
                                line.AddContent(64, LocalResources.sYear);
                                line.AddContent(65, ": ");
                                line.OpenComponent<Span>(66);
                                line.AddComponentParameter(67, "Classes", new Enum[] { TextColor.Gray800, FontWeight.Bold });
                                line.AddAttribute(68, "ChildContent", (RenderFragment)(value =>
                                {
                                    value.AddContent(69, DetailPageDto.Year);
                                    // Adds a date suffix in dd/MM/yyyy form only when
                                    // CertificationDate has a value. For KeaoCurrent debts it is
                                    // labelled as modified, and for every other type as confirmed.
                                    if (DetailPageDto.Type == DebtType.KeaoCurrent)
                                    {
                                        if (DetailPageDto.CertificationDate.HasValue)
                                        {
                                            value.AddContent(70, $" ({LocalResources.sModified}: {DetailPageDto.CertificationDate?.ToString("dd/MM/yyyy")})");
                                        }
                                    }
                                    else if (DetailPageDto.CertificationDate.HasValue)
                                    {
                                        value.AddContent(71, $" ({LocalResources.sConfirmed}: {DetailPageDto.CertificationDate?.ToString("dd/MM/yyyy")})");
                                    }
                                }));
                                line.CloseComponent();
                            }));
                            lines.CloseComponent();

                            lines.OpenComponent<Div>(73);
                            lines.AddComponentParameter(74, "Classes", new Enum[] { Padding.Py1, TextWrap.Nowrap });
                            lines.AddAttribute(75, "ChildContent", (RenderFragment)(line =>
                            {
                                line.AddContent(76, LocalResources.sStatus);
                                line.AddContent(77, ": ");
                                line.OpenComponent<Span>(78);
                                line.AddComponentParameter(79, "Classes", new Enum[] { TextColor.Gray800, FontWeight.Bold });
                                line.AddAttribute(80, "ChildContent", (RenderFragment)(value => value.AddContent(81, DetailPageDto.Status.GetDisplayName())));
                                line.CloseComponent();
                            }));
                            lines.CloseComponent();

                            lines.OpenComponent<Div>(83);
                            lines.AddComponentParameter(84, "Classes", new Enum[] { Padding.Py1, TextWrap.Nowrap });
                            lines.AddAttribute(85, "ChildContent", (RenderFragment)(line =>
                            {
                                line.OpenComponent<Span>(86);
                                line.AddAttribute(87, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(88, LocalResources.sPaymentCode);
                                    label.AddMarkupContent(89, ":");
                                }));
                                line.CloseComponent();
                                line.AddMarkupContent(90, " ");
                                // Renders the debt's payment code through the PaymentCode
                                // component instead of as plain text, with the same colour and
                                // weight as the other values.
                                line.OpenComponent<QuateNor.Client.Components.PaymentCode>(91);
                                line.AddComponentParameter(92, "Code", DetailPageDto.PaymentCode);
                                line.AddComponentParameter(93, "TextColor", TextColor.Gray800);
                                line.AddComponentParameter(94, "FontWeight", FontWeight.Bold);
                                line.CloseComponent();
                            }));
                            lines.CloseComponent();
                        }));
                        info.CloseComponent();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<Div>(96);
                    row.AddComponentParameter(97, "Classes", new Enum[] { GridContainer.ColLg4 });
                    row.AddAttribute(98, "ChildContent", (RenderFragment)(progress =>
                    {
                        // Values are read from the fields computed in FilterDebtInstallments. They
                        // keep their last values until the next successful fetch.
                        progress.OpenComponent<ProgressBarWidget>(99);
                        progress.AddComponentParameter(100, "Title", LocalResources.sPaymentProgress);
                        progress.AddComponentParameter(101, "Percentage", Percentage);
                        progress.AddComponentParameter(102, "CurrentValue", CurrentValue);
                        progress.AddComponentParameter(103, "MaxValue", MaxValue);
                        progress.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<Div>(105);
                body.AddComponentParameter(106, "Classes", new Enum[] { Margin.Mt5 });
                body.AddAttribute(107, "ChildContent", (RenderFragment)(plan =>
                {
                    plan.OpenComponent<Div>(108);
                    plan.AddComponentParameter(109, "Classes", new Enum[] { Display.Flex, FlexWrap.Wrap, FlexAlign.JustifyContentBetween });
                    plan.AddAttribute(110, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<Div>(111);
                        header.AddComponentParameter(112, "Classes", new Enum[] { FlexAlign.AlignItemsCenter, FontWeight.Bolder, FontSize.Fs2, Margin.Me2 });
                        header.AddAttribute(113, "ChildContent", (RenderFragment)(title => title.AddContent(114, LocalResources.sPaymentsPlan)));
                        header.CloseComponent();

                        header.OpenComponent<Div>(116);
                        header.AddComponentParameter(117, "Classes", new Enum[] { FlexAlign.JustifyContentEnd });
                        header.AddAttribute(118, "ChildContent", (RenderFragment)(filter =>
                        {
                            filter.OpenComponent<Select2<KeyValuePair<int, string>>>(119);
                            // Starts on key 1 (open installments). OnSelectEvent sets it back to
                            // "1" each time a different debt is chosen.
                            filter.AddComponentParameter(120, "DefaultValue", 1);
                            filter.AddComponentParameter(121, "SelectWidth", Width.W175px);
                            filter.AddComponentParameter(122, "DropDownWidth", WidthMin.MinW175px);
                            filter.AddComponentParameter(123, "HideSearch", true);
                            filter.AddComponentParameter(124, "Datasource", new Dictionary<int, string>
                            {
                                { 0, LocalResources.sDebtInstallmentsAll },
                                { 1, LocalResources.sDebtInstallmentsOpen }
                            });
                            // Passes the chosen key (0 all, 1 open) to FilterDebtInstallments,
                            // which refetches the debt and rebuilds the rows.
                            filter.AddComponentParameter(125, "OnSelect", EventCallback.Factory.Create<KeyValuePair<int, string>>(this, async itm =>
                            {
                                await Task.Run(async () =>
                                {
                                    await FilterDebtInstallments(itm.Key);
                                });
                            }));
                            filter.AddComponentReferenceCapture(126, value => _installmentsStatus = (Select2<KeyValuePair<int, string>>)value);
                            filter.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    plan.CloseComponent();

                    // The table is rendered into the same plan container, directly after the
                    // header with the filter.
                    RenderInstallmentsTable(plan);
                }));
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the installments table bound to DebtInstallments, ordered ascending by its first
        /// column. Column settings are read on each render, so the date title and the visibility of
        /// the online-payment column follow DetailPageDto.Type and _hasEpsilonPay.
        /// </summary>
        private void RenderInstallmentsTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Metronic.Components.Forms.Datatable<DebtInstallmentDto>>(128);
            builder.AddComponentParameter(129, "Data", DebtInstallments);
            // Column index 0 is InstallmentNum, so rows start in installment order.
            builder.AddComponentParameter(130, "Order", new[] { new OrderOptions { ColumnIndex = 0, Direction = OrderKind.Asc } });
            builder.AddComponentParameter(131, "KeyFieldname", "Id");
            builder.AddComponentParameter(132, "Height", "278px");
            builder.AddAttribute(133, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<DataColumn>(134);
                columns.AddComponentParameter(135, "Title", LocalResources.sAA);
                columns.AddComponentParameter(136, "Width", 7);
                columns.AddComponentParameter(137, "Data", "InstallmentNum");
                columns.CloseComponent();

                // A hidden copy of DueDate at index 1. The visible date column's OrderData points
                // at index 1, so sorting by that column uses this raw value rather than the
                // formatted text.
                columns.OpenComponent<DataColumn>(139);
                columns.AddComponentParameter(140, "Data", "DueDate");
                columns.AddComponentParameter(141, "Visible", false);
                columns.CloseComponent();

                columns.OpenComponent<DateDataColumn>(143);
                // KeaoCurrent debts label the date as certification date. All other types label it
                // as due date.
                columns.AddComponentParameter(144, "Title", DetailPageDto.Type == DebtType.KeaoCurrent ? LocalResources.sCertificationDate : LocalResources.sDueDate);
                columns.AddComponentParameter(145, "Data", "DueDate");
                columns.AddComponentParameter(146, "DateTimeFormat", "dd/MM/yyyy");
                columns.AddComponentParameter(147, "Width", 7);
                columns.AddComponentParameter(148, "Significance", DataColumn.ColumnSignificance.Low);
                columns.AddComponentParameter(149, "OrderData", new string[] { "1" });
                columns.CloseComponent();

                columns.OpenComponent<CurrencyDataColumn>(151);
                columns.AddComponentParameter(152, "Title", LocalResources.sTotalDebt);
                columns.AddComponentParameter(153, "Data", "TotalDebt");
                columns.AddComponentParameter(154, "CurrencySymbol", "€");
                columns.AddComponentParameter(155, "Precision", 2);
                columns.AddComponentParameter(156, "Tooltip", LocalResources.sSubsidyTooltip);
                columns.AddComponentParameter(157, "TooltipKind", TooltipKind.Info);
                columns.AddComponentParameter(158, "Significance", DataColumn.ColumnSignificance.Low);
                columns.AddComponentParameter(159, "ClassName", "dt-right");
                columns.AddComponentParameter(160, "Width", 7);
                // The subsidy tooltip appears only on rows whose HasSubsidy is true. Rows that are
                // null never show it.
                columns.AddComponentParameter(161, "TooltipVisible", (Func<DataColumn.RenderArgs, bool>)(arg =>
                    arg.Row is not null && (arg.Row as DebtInstallmentDto).HasSubsidy));
                columns.CloseComponent();

                columns.OpenComponent<CurrencyDataColumn>(163);
                columns.AddComponentParameter(164, "Title", LocalResources.sTotalBalance);
                columns.AddComponentParameter(165, "Data", "TotalBalance");
                columns.AddComponentParameter(166, "CurrencySymbol", "€");
                columns.AddComponentParameter(167, "Precision", 2);
                columns.AddComponentParameter(168, "Significance", DataColumn.ColumnSignificance.Low);
                columns.AddComponentParameter(169, "ClassName", "dt-right");
                columns.AddComponentParameter(170, "Width", 20);
                columns.AddComponentParameter(171, "CurrencyUrlTooltip", LocalResources.sEpsilonPayCurrencyColumnTooltip);
                // Makes the balance a link only for rows not in Zero or Paid status and with
                // TotalBalance above 0. A PaidByUser row with a positive balance therefore still
                // gets a link.
                columns.AddComponentParameter(172, "OnEnableClick", (Func<DataColumn.RenderArgs, bool>)(arg =>
                    arg.Row is DebtInstallmentDto installment
                    && !installment.Status.Equals(DebtInstallmentStatus.Zero)
                    && !installment.Status.Equals(DebtInstallmentStatus.Paid)
                    && installment.TotalBalance > 0));
                // Repeats the same status and balance test before opening the wizard, so a click
                // on a row that fails the test does nothing.
                columns.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create<CurrencyDataColumn.LinkRenderArgs>(this, async arg =>
                {
                    if (arg.Row is DebtInstallmentDto installment
                        && !installment.Status.Equals(DebtInstallmentStatus.Zero)
                        && !installment.Status.Equals(DebtInstallmentStatus.Paid)
                        && installment.TotalBalance > 0)
                    {
                        // Opens the payment wizard for this installment's full TotalBalance, along
                        // with the debt's type, description and payment code. On success the
                        // wizard calls OnWizardCloseWithSuccess.
                        await _debtsPaymentsDialogWizard.Show(DetailPageDto.Type, DetailPageDto.Description, installment.TotalBalance, DetailPageDto.PaymentCode, installment.Id);
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<CurrencyDataColumn>(175);
                columns.AddComponentParameter(176, "Title", "EpsilonPay");
                columns.AddComponentParameter(177, "Data", "EPayAmount");
                columns.AddComponentParameter(178, "CurrencySymbol", "€");
                columns.AddComponentParameter(179, "Precision", 2);
                columns.AddComponentParameter(180, "Width", 10);
                columns.AddComponentParameter(181, "Significance", DataColumn.ColumnSignificance.Low);
                columns.AddComponentParameter(182, "ClassName", "dt-right");
                // Hidden unless the tenant has the online payment service, as loaded in
                // OnInitializedAsync.
                columns.AddComponentParameter(183, "Visible", _hasEpsilonPay);
                columns.CloseComponent();

                columns.OpenComponent<EnumDataColumn<DebtInstallmentStatus>>(185);
                columns.AddComponentParameter(186, "Title", LocalResources.sStatus);
                columns.AddComponentParameter(187, "Data", "Status");
                columns.AddComponentParameter(188, "BadgeColor", BadgeColor.Light);
                columns.AddComponentParameter(189, "Width", 20);
                // Picks the badge colour from the row's status, ignoring the colour and data
                // passed in. Zero, Paid, PaidByUser and PaidByEpsilonPay show success, Pending
                // shows warning, PendingExpiring info, Overdue danger, and Keao and OnSettlement
                // secondary. Any other value keeps the light colour.
                columns.AddComponentParameter(190, "OnDynamicBadgeColor", (Func<BadgeColor, string, object, BadgeColor>)((color, data, row) =>
                {
                    switch ((row as DebtInstallmentDto).Status)
                    {
                        case DebtInstallmentStatus.Zero:
                        case DebtInstallmentStatus.Paid:
                        case DebtInstallmentStatus.PaidByUser:
                            return BadgeColor.Success;
                        case DebtInstallmentStatus.Pending:
                            return BadgeColor.Warning;
                        case DebtInstallmentStatus.PendingExpiring:
                            return BadgeColor.Info;
                        case DebtInstallmentStatus.Overdue:
                            return BadgeColor.Danger;
                        case DebtInstallmentStatus.Keao:
                        case DebtInstallmentStatus.OnSettlement:
                            return BadgeColor.Secondary;
                        case DebtInstallmentStatus.PaidByEpsilonPay:
                            return BadgeColor.Success;
                        default:
                            return BadgeColor.Light;
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<ActionMenuDataColumn>(192);
                columns.AddComponentParameter(193, "Width", 3);
                columns.AddComponentParameter(194, "ClassName", "dt-right");
                // Dispatches on the menu item's Action string, which must match the Action values
                // in the Actions array below. Online payment opens the wizard, markAsPaid calls
                // MarkAsPaid, and markAsUnPaid either alerts or calls MarkAsUnPaid.
                columns.AddComponentParameter(195, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async arg =>
                {
                    DebtInstallmentDto installment = arg.Row as DebtInstallmentDto;
                    if (arg.MenuItem.Action == "EpsilonPay")
                    {
                        await _debtsPaymentsDialogWizard.Show(DetailPageDto.Type, DetailPageDto.Description, installment.TotalBalance, DetailPageDto.PaymentCode, installment.Id);
                    }
                    else if (arg.MenuItem.Action == "markAsPaid")
                    {
                        await MarkAsPaid(installment.Id);
                    }
                    else if (arg.MenuItem.Action == "markAsUnPaid")
                    {
                        // The undo item is shown for Zero, Paid, PaidByUser and PaidByEpsilonPay
                        // rows. However, ItemEnabled is true only for PaidByUser, so on the other
                        // three the click shows an info alert instead of calling the server.
                        if (!arg.Enabled)
                        {
                            await Alert.ShowAlertInfo(LocalResources.sDiscardPaymentActionNotAllowed);
                        }
                        else
                        {
                            await MarkAsUnPaid(installment.Id);
                        }
                    }
                }));
                // Online payment and markAsPaid share the same status test, but markAsPaid has no
                // balance check, so an unpaid row with zero balance can still be marked paid.
                // markAsUnPaid shows for exactly the statuses the other two exclude, so each row
                // gets either the payment actions or the undo item, never both.
                columns.AddComponentParameter(196, "Actions", new ActionMenuDataColumn.ActionMenu[]
                {
                    new ActionMenuDataColumn.ActionMenu
                    {
                        // Online payment is offered only for rows not yet Zero, Paid, PaidByUser or
                        // PaidByEpsilonPay and with a positive balance. This is stricter than the
                        // balance-column link, which checks only Zero and Paid.
                        Action = "EpsilonPay",
                        Text = LocalResources.sPaymentWithEpsilonPay,
                        ShouldRender = arg => arg.Row is not null
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.Zero
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.Paid
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.PaidByUser
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.PaidByEpsilonPay
                            && (arg.Row as DebtInstallmentDto).TotalBalance > 0
                    },
                    new ActionMenuDataColumn.ActionMenu
                    {
                        Action = "markAsPaid",
                        Text = LocalResources.sObligationPaid,
                        ShouldRender = arg => arg.Row is not null
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.Zero
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.Paid
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.PaidByUser
                            && (arg.Row as DebtInstallmentDto).Status != DebtInstallmentStatus.PaidByEpsilonPay
                    },
                    new ActionMenuDataColumn.ActionMenu
                    {
                        Action = "markAsUnPaid",
                        Text = LocalResources.sDiscardPayment,
                        ShouldRender = arg => arg.Row is not null
                            && ((arg.Row as DebtInstallmentDto).Status == DebtInstallmentStatus.Zero
                                || (arg.Row as DebtInstallmentDto).Status == DebtInstallmentStatus.Paid
                                || (arg.Row as DebtInstallmentDto).Status == DebtInstallmentStatus.PaidByUser
                                || (arg.Row as DebtInstallmentDto).Status == DebtInstallmentStatus.PaidByEpsilonPay),
                        ItemEnabled = arg => arg.Row is not null
                            && (arg.Row as DebtInstallmentDto).Status == DebtInstallmentStatus.PaidByUser
                    }
                });
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(197, value => _debtDetailListTbl = (Metronic.Components.Forms.Datatable<DebtInstallmentDto>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs before the first render, so DebtId and Status are already set when BuildRenderTree
        /// computes the debt dropdown's DefaultValue.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Tells the base page which breadcrumb set to use. BuildRenderTree passes
            // BreadcrumbSyncItems to the toolbar.
            BreadcrumbSyncType = SyncType.Debts;
            DebtId = TenantState.GetUrlParam("debtId");
            Status = TenantState.GetUrlParam("status");
        }

        /// <summary>
        /// Awaits the tenant's online payment flag. The column's Visible parameter reads
        /// _hasEpsilonPay on each render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            _hasEpsilonPay = await TenantState.HasEpsilonPay;
        }

        /// <summary>
        /// Makes the first selection once the list has loaded. With a debtId, the open filter is
        /// added only when status is "2", and that debt is selected by Id. Without one, the list is
        /// filtered to open debts and the first row is selected. Only after this is the debt status
        /// dropdown enabled.
        /// </summary>
        private async Task OnInitListEvent()
        {
            if (!string.IsNullOrEmpty(DebtId))
            {
                if (Status == "2")
                {
                    await _contactList.SetFilter("status", "2");
                }
                await _contactList.SelectListItemById(DebtId);
            }
            else
            {
                await _contactList.SetFilter("status", "2");
                await _contactList.SelectListItemByIndex(0);
            }
            _firstInited = true;
        }

        /// <summary>
        /// Records the selection and sets the installment dropdown back to key "1". The
        /// cancellation token is not passed on.
        /// </summary>
        private async Task OnSelectEvent(DebtsViewPageDto debt, CancellationToken cancellationToken)
        {
            SelectedDebtsViewPage = debt;
            await _installmentsStatus.SetSelectedItems(["1"]);
        }

        /// <summary>
        /// Refetches the selected debt with its installments and rebuilds the right pane. The card
        /// is blocked during the work and always released in the finally block. If the fetch
        /// throws, the exception propagates after the release and the table is not reloaded.
        /// </summary>
        public async Task FilterDebtInstallments(int statusFilter)
        {
            if (SelectedDebtsViewPage is not null)
            {
                await BlockUI.Block("ContactList-CardBody-Debt-Id");
                try
                {
                    // Rows are cleared before the request. If the response is null, the table
                    // reloads empty while the detail fields keep their previous values.
                    DebtInstallments.Clear();
                    // The debt Id goes into the query string. The response carries both the header
                    // fields and the installments.
                    DebtsViewPageDto detailPageDto = await Http.GetModel<DebtsViewPageDto>($"debts/DebtsListWithInstallments?debtid={SelectedDebtsViewPage.Id}");
                    if (detailPageDto is not null)
                    {
                        DetailPageDto.Id = detailPageDto.Id;
                        DetailPageDto.Description = detailPageDto.Description;
                        DetailPageDto.Type = detailPageDto.Type;
                        DetailPageDto.Year = detailPageDto.Year;
                        DetailPageDto.ShortYear = detailPageDto.ShortYear;
                        DetailPageDto.PaymentCode = detailPageDto.PaymentCode;
                        DetailPageDto.CertificationDate = detailPageDto.CertificationDate;
                        DetailPageDto.Status = detailPageDto.Status;
                        DetailPageDto.InitialAmount = detailPageDto.InitialAmount;
                        DetailPageDto.Balance = detailPageDto.Balance;
                        DetailPageDto.Percentage = detailPageDto.Percentage;

                        // Shows the share already repaid. Example: InitialAmount 1000 and Balance
                        // 250 give (1000 - 250) / 1000 * 100 = 75. A zero InitialAmount, or a
                        // Balance above InitialAmount, gives 0 and avoids dividing by zero.
                        Percentage = DetailPageDto.InitialAmount > 0 && ((DetailPageDto.InitialAmount - DetailPageDto.Balance) >= 0) ? (DetailPageDto.InitialAmount - DetailPageDto.Balance) / DetailPageDto.InitialAmount * 100 : 0;
                        // With the same numbers, CurrentValue is 750 rounded to 2 places and
                        // formatted N2 in the current culture, followed by " €". When Balance
                        // exceeds InitialAmount the text is "0 €".
                        CurrentValue = (DetailPageDto.Balance <= DetailPageDto.InitialAmount ? Math.Round((DetailPageDto.InitialAmount - DetailPageDto.Balance), 2).ToString("N2") + " €" : 0.ToString() + " €");
                        MaxValue = Math.Round(DetailPageDto.InitialAmount, 2).ToString("N2") + " €";

                        // A null Installments collection becomes an empty list, so the loop and
                        // the table simply show no rows.
                        List<DebtInstallmentDto> items = detailPageDto.Installments?.ToList() ?? new List<DebtInstallmentDto>();
                        foreach (var item in items)
                        {
                            // statusFilter 0 keeps every installment. statusFilter 1 keeps only
                            // Open, Partial and Delayed ones. Any other value leaves the table
                            // empty.
                            if (statusFilter == 0 || (statusFilter == 1 && (item.Status == DebtInstallmentStatus.Pending || item.Status == DebtInstallmentStatus.PendingExpiring || item.Status == DebtInstallmentStatus.Overdue)))
                            {
                                DebtInstallments.Add(item);
                            }
                        }
                        // Points the detail DTO at the same filtered list the table is bound to,
                        // not at the full fetched set.
                        DetailPageDto.Installments = DebtInstallments;
                    }
                    // The table needs an explicit reload to show the refilled list.
                    // StateHasChanged goes through InvokeAsync because callers reach this method
                    // from inside Task.Run.
                    await _debtDetailListTbl.Reload();
                    await InvokeAsync(StateHasChanged);
                }
                finally
                {
                    // Runs on success and on exceptions, so the overlay never stays on the card.
                    await BlockUI.Release("ContactList-CardBody-Debt-Id");
                }
            }
        }

        private async Task OnWizardCloseWithSuccess((Guid, decimal) data)
        {
            // Applies a successful online payment to the local row before the server refresh. Data
            // is (installment Id, amount paid). Amounts add up across payments. Example:
            // TotalBalance 100, paid 60 then 40, gives EPayAmount 100 ≥ 100, so the row shows
            // PaidByEpsilonPay. If the Id is not among the currently filtered rows, only the refresh
            // below runs.
            DebtInstallmentDto item = DebtInstallments?.FirstOrDefault(x => x.Id.Equals(data.Item1));
            if (item is not null)
            {
                item.EPayAmount += data.Item2;
                if (item.TotalBalance <= item.EPayAmount)
                {
                    item.Status = DebtInstallmentStatus.PaidByEpsilonPay;
                }
            }
            // The reload shows the local change at once. After a 2 second pause the page refetches
            // with the filter currently chosen, and the server data replaces the local values.
            await _debtDetailListTbl.Reload();
            await Task.Delay(2000);
            KeyValuePair<int, string> status = (await _installmentsStatus.GetSelectedItem());
            await FilterDebtInstallments(status.Key);
        }

        /// <summary>
        /// Sends the installment Id to debts/mark-paid. When the open filter is active, the row is
        /// first shown locally as Paid for about a second before the refetch takes it out of the
        /// open list. Any exception, from the request or from the First lookup, is reported as an
        /// error toast and the table is left as it was.
        /// </summary>
        private async Task MarkAsPaid(Guid id)
        {
            try
            {
                await Http.PutResponse<Guid>($"debts/mark-paid", id);
                if ((await _installmentsStatus.GetSelectedItem()).Key == 1)
                {
                    // reposition data for better user view only if filter is Open installments
                    DebtInstallmentDto item = (DebtInstallments).First(d => d.Id.Equals(id));
                    item.Status = DebtInstallmentStatus.Paid;
                    await _debtDetailListTbl.Reload();
                    await Task.Delay(1000);
                }
                await Toast.ShowSuccess(LocalResources.sObligationPaid);
                KeyValuePair<int, string> status = (await _installmentsStatus.GetSelectedItem());
                await FilterDebtInstallments(status.Key);
            }
            catch (Exception ex)
            {
                await Toast.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Reached only when the undo item is enabled, which happens for PaidByUser rows. It sends
        /// the Id to debts/mark-unpaid, shows an info toast and refetches with the current filter.
        /// Errors become an error toast and leave the table unchanged.
        /// </summary>
        private async Task MarkAsUnPaid(Guid id)
        {
            try
            {
                await Http.PutResponse<Guid>($"debts/mark-unpaid", id);
                await Toast.ShowInfo(LocalResources.sPaymentDiscarded);
                KeyValuePair<int, string> status = (await _installmentsStatus.GetSelectedItem());
                await FilterDebtInstallments(status.Key);
            }
            catch (Exception ex)
            {
                await Toast.ShowError(ex.Message);
            }
        }
    }
}
