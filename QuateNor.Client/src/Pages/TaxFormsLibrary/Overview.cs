/*
 * Builds the tax forms library page in code: a toolbar button that opens the sending wizard, a
 * card with a search box, a filter menu for period, category and kind, a server-side documents
 * table, and three dialogs that rows and buttons open. Period choices are built locally, while
 * category and kind choices are fetched from the server during initialization, with the filter
 * menu blocked until both requests end. Typing in the search box, applying the filter menu and
 * resetting it all go through ApplyFilterAndSearch, which folds trimester and month picks into one
 * "period" value on a clone of the filters before asking the table to search. The table, menu,
 * search box and dialogs are reached through references captured during rendering, so the event
 * handlers rely on at least one render having run. After each sync refresh the base page reports,
 * the table is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Localization;
using Common.Shared.AccServices.Enums.Document;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums.Statements;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Menu;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Layout.Content;
using Metronic.Layout.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Client.Widgets.Dialogs.TaxFormsLibrary;
using QuateNor.Shared.Models.TaxDocuments;
using QuateNor.Shared.Resources;
using static Common.Libs.Extensions.HttpClientExtensions;
using static Common.Libs.Extensions.EnumExtensions;
using static Common.Libs.Extensions.IntegerExtensions;
using static Common.Libs.Extensions.ObjectExtensions;

namespace QuateNor.Client.Pages.TaxFormsLibrary
{
    /// <summary>
    /// The route is declared as an attribute because this class builds its own render tree in
    /// BuildRenderTree; it is the address that opens the page.
    /// </summary>
    [Route("/tfl/overview")]
    public class Overview : ActiveTaxpayerPage
    {
        /// <summary>
        /// Captured at sequence 176. The row download action hands it to the download handler, and
        /// the details dialog receives it as a parameter. It is null until the dialog has rendered
        /// once.
        /// </summary>
        private PleaseWaitDialog _uploadWaitDialog;
        /// <summary>
        /// Captured at sequence 179. The toolbar button sets its DataTableDto and the row send
        /// action sets its DocumentId before calling Show. Neither clears the value the other set,
        /// so the wizard opens with whatever both properties last held.
        /// </summary>
        private TaxDocumentsWizard _taxDocumentsWizard;
        /// <summary>
        /// Captured at sequence 184. Clicking a row's description link calls Show on it with that
        /// row's Id.
        /// </summary>
        private DocDetailsDialog _docDetailsDialogRef { get; set; }

        /// <summary>
        /// Captured at sequence 172. It is reloaded in OnRefresh, searched in ApplyFilterAndSearch
        /// and asked for its current request state by the send button, so all three need the first
        /// render to have finished.
        /// </summary>
        private Datatable<TaxDocumentsListDto> Datatable { get; set; }
        /// <summary>
        /// Captured at sequence 99. The filter button's color callback reads Filters.Count,
        /// ApplyFilterAndSearch clones Filters, and the send button hides the menu before opening
        /// the wizard.
        /// </summary>
        private Metronic.Components.Menu.FilterMenu FilterMenu { get; set; }
        /// <summary>
        /// Captured at sequence 27. ApplyFilterAndSearch reads its InputValue as the search text,
        /// whichever event started the search.
        /// </summary>
        private Search SearchInput { get; set; }

        /// <summary>
        /// Used only by the row "download" action, which passes it the document's download URL
        /// together with the wait dialog.
        /// </summary>
        [Inject] private IDownloadHandler DownloadHandler { get; set; }
        /// <summary>
        /// Filled from "tfl/doc-category-filter" during OnInitializedAsync and handed straight to
        /// the category dropdown as its data source. It stays null until a non-null response
        /// arrives.
        /// </summary>
        private Dictionary<int, string> _docCategoryFilterValues;
        /// <summary>
        /// Filled from "tfl/doc-periodKind-filter" and bound to the kind dropdown. The same
        /// null-until-loaded rule applies as for the category choices.
        /// </summary>
        private Dictionary<int, string> _docPeriodKindFilterValues;

        /// <summary>
        /// These are the period filter choices. Years are the current year and the four years
        /// before it, based on the client's date when the page is created. Trimesters use keys 101
        /// to 104 so they never clash with month keys 1 to 12, which ApplyFilterAndSearch relies on
        /// when it joins them.
        /// </summary>
        private List<PeriodFilter> PeriodFilters { get; set; } = new()
        {
            //Years
            new PeriodFilter
            {
                // "year" is the one group ApplyFilterAndSearch does not fold into the "period"
                // value, so year picks reach the search under their own "year" key. Year keys are
                // the years themselves, for example the current year and the current year minus
                // one.
                Group             = "year",
                GroupDisplayName  = GlobalResources.sYear,
                Key               = DateTime.Today.Year,
                Value             = DateTime.Today.Year.ToString()
            },
            new PeriodFilter
            {
                Group             = "year",
                GroupDisplayName  = GlobalResources.sYear,
                Key               = DateTime.Today.Year - 1,
                Value             = (DateTime.Today.Year - 1).ToString()
            },
            new PeriodFilter
            {
                Group             = "year",
                GroupDisplayName  = GlobalResources.sYear,
                Key               = DateTime.Today.Year - 2,
                Value             = (DateTime.Today.Year - 2).ToString()
            },
            new PeriodFilter
            {
                Group             = "year",
                GroupDisplayName  = GlobalResources.sYear,
                Key               = DateTime.Today.Year - 3,
                Value             = (DateTime.Today.Year - 3).ToString()
            },
            new PeriodFilter
            {
                Group             = "year",
                GroupDisplayName  = GlobalResources.sYear,
                Key               = DateTime.Today.Year - 4,
                Value             = (DateTime.Today.Year - 4).ToString()
            },

            // Trimesters
            new PeriodFilter
            {
                Group             = "trimester",
                GroupDisplayName  = GlobalResources.sTrimester,
                Key               = 101,
                Value             = GlobalResources.s1stTrimester
            },
            new PeriodFilter
            {
                Group             = "trimester",
                GroupDisplayName  = GlobalResources.sTrimester,
                Key               = 102,
                Value             = GlobalResources.s2ndTrimester
            },
            new PeriodFilter
            {
                Group             = "trimester",
                GroupDisplayName  = GlobalResources.sTrimester,
                Key               = 103,
                Value             = GlobalResources.s3rdTrimester
            },
            new PeriodFilter
            {
                Group             = "trimester",
                GroupDisplayName  = GlobalResources.sTrimester,
                Key               = 104,
                Value             = GlobalResources.s4thTrimester
            },

            // Months
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 1,
                Value             = GlobalResources.sJanuary
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 2,
                Value             = GlobalResources.sFebruary
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 3,
                Value             = GlobalResources.sMarch
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 4,
                Value             = GlobalResources.sApril
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 5,
                Value             = GlobalResources.sMay
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 6,
                Value             = GlobalResources.sJune
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 7,
                Value             = GlobalResources.sJuly
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 8,
                Value             = GlobalResources.sAugust
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 9,
                Value             = GlobalResources.sSeptember
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 10,
                Value             = GlobalResources.sOctober
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 11,
                Value             = GlobalResources.sNovember
            },
            new PeriodFilter
            {
                Group             = "month",
                GroupDisplayName  = GlobalResources.sMonth,
                Key               = 12,
                Value             = GlobalResources.sDecember
            },
        };

        /// <summary>
        /// This is one choice in the period filter. Group is the key the filter menu reports the
        /// selection under ("year", "trimester" or "month"), and Key is the value sent to the
        /// server.
        /// </summary>
        class PeriodFilter
        {
            /// <summary>
            /// Given to the dropdown as GroupFieldName, so options sharing this string are grouped.
            /// ApplyFilterAndSearch also looks for the strings "trimester" and "month" as group
            /// keys, so renaming a group means changing it there too.
            /// </summary>
            public string Group { get; set; } = null!;
            /// <summary>
            /// Given to the dropdown as GroupDisplayFieldName. It is the localized heading shown
            /// above each group of options.
            /// </summary>
            public string GroupDisplayName { get; set; } = null!;
            /// <summary>
            /// The three key ranges must not overlap: years are the current year and the four
            /// before it, trimesters are 101 to 104, and months are 1 to 12. The Period column
            /// decodes trimester periods with the same offset of 100.
            /// </summary>
            public int Key { get; set; }
            /// <summary>
            /// The text shown for the option: a year's digits or a localized trimester or month
            /// name.
            /// </summary>
            public string Value { get; set; } = null!;
        }

        /// <summary>
        /// The page consists of a toolbar with the send button, a card with the search box, the
        /// filter menu and the server-side documents table, and three shared dialogs. The sequence
        /// numbers must stay fixed for each call site so render diffing works.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The toolbar shows the localized page title and the base page's breadcrumbs, and
            // holds the send button as its child content.
            builder.OpenComponent<ContentToolbar>(0);
            builder.AddComponentParameter(1, "PageTitle", LocalResources.sTaxFormsLibrary);
            builder.AddComponentParameter(2, "FluidContainer", false);
            // BreadcrumbSyncItems comes from the base page. Which sync it follows is set in
            // OnInitialized through BreadcrumbSyncType.
            builder.AddComponentParameter(3, "Breadcrumbs", BreadcrumbSyncItems);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Button>(5);
                toolbar.AddComponentParameter(6, "Classes", new Enum[] { ButtonSize.Default });
                toolbar.AddComponentParameter(7, "Color", (ButtonColor?)ButtonColor.Success);
                toolbar.AddComponentParameter(8, "Text", LocalResources.sSendTaxDocs);
                // The handler captures this page through the callback factory, so after the click
                // Blazor re-renders the page as well as the button.
                toolbar.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<Button>(this, async () =>
                {
                    // The filter menu is closed first so it does not stay open over the wizard.
                    // The wizard then receives the table's current request state, including search
                    // and filters, before it is shown.
                    await FilterMenu.Hide();
                    _taxDocumentsWizard.DataTableDto = await Datatable.GetDataTablePost();
                    await _taxDocumentsWizard.Show();
                }));
                toolbar.AddAttribute(10, "ChildContent", (RenderFragment)(icon =>
                {
                    // The icon HTML from KTTheme.GetIcon is cast to MarkupString so Blazor inserts
                    // it as markup rather than as escaped text.
                    icon.AddContent(11, (MarkupString)KTTheme.GetIcon("send", "fs-6", ""));
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            // Whitespace-only markup blocks such as this keep the spacing between components. Each
            // still needs its own fixed sequence number.
            builder.AddMarkupContent(12, "\r\n\r\n");

            // The content layout holds the single card with the search box, the filter controls
            // and the table.
            builder.OpenComponent<ContentLayout>(13);
            builder.AddComponentParameter(14, "FluidContainer", false);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<Card>(16);
                // The same id is passed to the table at sequence 109 as its processing container,
                // so the two strings must change together.
                layout.AddComponentParameter(17, "Id", "tax-form-docs-table-card");
                layout.AddAttribute(18, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(19);
                    card.AddAttribute(20, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<CardTitle>(21);
                        header.AddAttribute(22, "ChildContent", (RenderFragment)(title =>
                        {
                            title.OpenComponent<Search>(23);
                            title.AddComponentParameter(24, "Classes", new Enum[] { WidthMax._40 });
                            title.AddComponentParameter(25, "Placeholder", LocalResources.sSearchDocuments);
                            // Every key release starts a full server search with the current
                            // filters. The callback's own string argument is not used; the text is
                            // read back from SearchInput inside ApplyFilterAndSearch.
                            title.AddComponentParameter(26, "OnKeyUp", EventCallback.Factory.Create<string>(this, async e =>
                            {
                                await ApplyFilterAndSearch(FilterMenu, SearchInput);
                            }));
                            // The reference is stored only after the Search component renders, so
                            // a search before then would find SearchInput null.
                            title.AddComponentReferenceCapture(27, value => SearchInput = (Search)value);
                            title.CloseComponent();
                        }));
                        header.CloseComponent();
                        header.AddMarkupContent(28, "\r\n\r\n            ");

                        header.OpenComponent<CardToolbar>(29);
                        header.AddAttribute(30, "ChildContent", (RenderFragment)(cardToolbar =>
                        {
                            // The button opens the filter menu rendered after it at sequence 41
                            // when clicked, placed below its end edge.
                            cardToolbar.OpenComponent<Button>(31);
                            cardToolbar.AddComponentParameter(32, "Color", (ButtonColor?)ButtonColor.Secondary);
                            cardToolbar.AddComponentParameter(33, "Text", GlobalResources.sFilter);
                            cardToolbar.AddComponentParameter(34, "MenuTrigger", (MenuTriggerKind?)MenuTriggerKind.Click);
                            cardToolbar.AddComponentParameter(35, "MenuPlacement", MenuPlacementKind.BottomEnd);
                            cardToolbar.AddComponentParameter(36, "MenuStatic", true);
                            // The filter button turns to the danger color while any filter is
                            // active. It falls back to secondary before the menu reference has
                            // been captured.
                            cardToolbar.AddComponentParameter(37, "OnCustomColor", new Func<ButtonColor>(() =>
                                FilterMenu != null && FilterMenu.Filters.Count > 0
                                    ? ButtonColor.Danger
                                    : ButtonColor.Secondary));
                            cardToolbar.AddAttribute(38, "ChildContent", (RenderFragment)(icon =>
                            {
                                icon.AddContent(39, (MarkupString)KTTheme.GetIcon("filter", "fs-2", ""));
                            }));
                            cardToolbar.CloseComponent();
                            cardToolbar.AddMarkupContent(40, "\r\n\r\n                ");

                            // Its Body holds the period, category and kind dropdowns.
                            // ApplyFilterAndSearch looks up the key "period" in Filters, the
                            // FilterName given to the period dropdown at sequence 58.
                            cardToolbar.OpenComponent<Metronic.Components.Menu.FilterMenu>(41);
                            cardToolbar.AddComponentParameter(42, "Classes", new Enum[] { Width._350px, Width._500px });
                            // Both callbacks pass the menu itself, so ApplyFilterAndSearch reads
                            // the filters from the argument while taking the search text from the
                            // page's SearchInput.
                            cardToolbar.AddComponentParameter(43, "OnApply", EventCallback.Factory.Create<Metronic.Components.Menu.FilterMenu>(this, OnApplyFilter));
                            cardToolbar.AddComponentParameter(44, "OnReset", EventCallback.Factory.Create<Metronic.Components.Menu.FilterMenu>(this, OnResetFilter));
                            // This id is the element that is blocked while the category and kind
                            // choices load in OnInitializedAsync.
                            cardToolbar.AddComponentParameter(45, "Id", "tfl-fmenu");
                            cardToolbar.AddAttribute(46, "Body", (RenderFragment)(body =>
                            {
                                body.OpenComponent<Div>(47);
                                body.AddComponentParameter(48, "Classes", new Enum[] { Margin._2_XSmall_Bottom });
                                body.AddAttribute(49, "ChildContent", (RenderFragment)(div =>
                                {
                                    div.OpenComponent<Label>(50);
                                    div.AddComponentParameter(51, "Classes", new Enum[] { FormControlStyle.Default, FontSize.sm, FontWeight._500 });
                                    div.AddAttribute(52, "ChildContent", (RenderFragment)(label =>
                                    {
                                        label.AddContent(53, LocalResources.sPeriod);
                                        label.AddContent(54, ":");
                                    }));
                                    div.CloseComponent();
                                    div.AddMarkupContent(55, "\r\n                            ");

                                    // Multiple picks are allowed, so the year, trimester and month
                                    // groups can each carry a selection at once.
                                    // ApplyFilterAndSearch merges the trimester and month picks
                                    // into one value.
                                    div.OpenComponent<Select2<PeriodFilter>>(56);
                                    div.AddComponentParameter(57, "FilterName", "period");
                                    // The list is built once when the page object is created, so
                                    // the year choices do not change while the page stays open.
                                    div.AddComponentParameter(58, "Datasource", PeriodFilters);
                                    div.AddComponentParameter(59, "GroupDisplayFieldName", "GroupDisplayName");
                                    div.AddComponentParameter(60, "GroupFieldName", "Group");
                                    div.AddComponentParameter(61, "AllowClear", true);
                                    div.AddComponentParameter(62, "AllowMultiple", true);
                                    div.AddComponentParameter(63, "HideSearch", true);
                                    div.AddComponentParameter(64, "DropDownWidth", WidthMin._360px);
                                    div.CloseComponent();
                                }));
                                body.CloseComponent();
                                body.AddMarkupContent(65, "\r\n                        ");

                                body.OpenComponent<Div>(66);
                                body.AddComponentParameter(67, "Classes", new Enum[] { Margin._2_XSmall_Bottom });
                                body.AddAttribute(68, "ChildContent", (RenderFragment)(div =>
                                {
                                    div.OpenComponent<Label>(69);
                                    div.AddComponentParameter(70, "Classes", new Enum[] { FormControlStyle.Default, FontSize.sm, FontWeight._500 });
                                    div.AddAttribute(71, "ChildContent", (RenderFragment)(label =>
                                    {
                                        label.AddContent(72, LocalResources.sCategory);
                                        label.AddContent(73, ":");
                                    }));
                                    div.CloseComponent();
                                    div.AddMarkupContent(74, "\r\n                            ");

                                    // Same settings as the period dropdown, without grouping. Its
                                    // options are the category dictionary's entries, so the int
                                    // key goes to the filter and the string is shown.
                                    div.OpenComponent<Select2<KeyValuePair<int, string>>>(75);
                                    div.AddComponentParameter(76, "FilterName", "category");
                                    // This stays null until the category request returns a
                                    // dictionary. A failed or null response leaves the list empty.
                                    div.AddComponentParameter(77, "Datasource", _docCategoryFilterValues);
                                    div.AddComponentParameter(78, "AllowClear", true);
                                    div.AddComponentParameter(79, "AllowMultiple", true);
                                    div.AddComponentParameter(80, "HideSearch", true);
                                    div.AddComponentParameter(81, "DropDownWidth", WidthMin._360px);
                                    div.CloseComponent();
                                }));
                                body.CloseComponent();
                                body.AddMarkupContent(82, "\r\n                        ");

                                body.OpenComponent<Div>(83);
                                body.AddComponentParameter(84, "Classes", new Enum[] { Margin._4_XSmall_Bottom });
                                body.AddAttribute(85, "ChildContent", (RenderFragment)(div =>
                                {
                                    div.OpenComponent<Label>(86);
                                    div.AddComponentParameter(87, "Classes", new Enum[] { FormControlStyle.Default, FontSize.sm, FontWeight._500 });
                                    div.AddAttribute(88, "ChildContent", (RenderFragment)(label =>
                                    {
                                        label.AddContent(89, LocalResources.sKind);
                                        label.AddContent(90, ":");
                                    }));
                                    div.CloseComponent();
                                    div.AddMarkupContent(91, "\r\n                            ");

                                    // The kind choices follow the same pattern as the categories:
                                    // null until "tfl/doc-periodKind-filter" returns a non-null
                                    // dictionary.
                                    div.OpenComponent<Select2<KeyValuePair<int, string>>>(92);
                                    div.AddComponentParameter(93, "FilterName", "kind");
                                    div.AddComponentParameter(94, "Datasource", _docPeriodKindFilterValues);
                                    div.AddComponentParameter(95, "AllowClear", true);
                                    div.AddComponentParameter(96, "AllowMultiple", true);
                                    div.AddComponentParameter(97, "HideSearch", true);
                                    div.AddComponentParameter(98, "DropDownWidth", WidthMin._360px);
                                    div.CloseComponent();
                                }));
                                body.CloseComponent();
                            }));
                            cardToolbar.AddComponentReferenceCapture(99, value => FilterMenu = (Metronic.Components.Menu.FilterMenu)value);
                            cardToolbar.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();
                    card.AddMarkupContent(100, "\r\n            \r\n        ");

                    card.OpenComponent<CardBody>(101);
                    card.AddAttribute(102, "ChildContent", (RenderFragment)(cardBody =>
                    {
                        cardBody.OpenComponent<Datatable<TaxDocumentsListDto>>(103);
                        // Server-side mode means rows are requested from this URL instead of being
                        // held in the page. SearchTable is therefore how the search text and
                        // filters reach the server.
                        cardBody.AddComponentParameter(104, "DataUrl", "/tfl/TaxDocuments");
                        cardBody.AddComponentParameter(105, "ServerSide", true);
                        cardBody.AddComponentParameter(106, "Classes", new Enum[] { Gutter.Default_All, Gutter.Default_Top });
                        // Rows are keyed by Id, the same value the description link and row
                        // actions pass to the dialogs and download URL.
                        cardBody.AddComponentParameter(107, "KeyFieldname", "Id");
                        // With ordering off, users cannot re-sort columns, so rows appear in the
                        // order the server returns them within each year group.
                        cardBody.AddComponentParameter(108, "Ordering", false);
                        // The table's processing indicator is shown over the whole card, matched
                        // by the card's id.
                        cardBody.AddComponentParameter(109, "ProcessingContainerId", "tax-form-docs-table-card");
                        // The table keeps at least the viewport height minus 505 pixels, so the
                        // card does not collapse when there are few rows.
                        cardBody.AddComponentParameter(110, "MinHeight", "calc(100vh - 505px)");
                        // Rows are grouped by the hidden Year column, so each year gets a header
                        // row.
                        cardBody.AddComponentParameter(111, "Group", new GroupOptions
                        {
                            DataSrc = new[] { "year" },
                            ClassName = "fw-bolder text-gray-900 bg-light"
                        });
                        cardBody.AddAttribute(112, "ChildContent", (RenderFragment)(columns =>
                        {
                            // Year, DetailType and Spouse are hidden columns. They keep these
                            // fields in the row data for grouping and for building the description
                            // text.
                            columns.OpenComponent<DataColumn>(113);
                            // The Data name must match the row field, since the description and
                            // period callbacks and the grouping read these values from the row.
                            columns.AddComponentParameter(114, "Title", "Year");
                            columns.AddComponentParameter(115, "Data", "Year");
                            columns.AddComponentParameter(116, "Visible", false);
                            columns.CloseComponent();
                            columns.AddMarkupContent(117, "\r\n                ");

                            columns.OpenComponent<DataColumn>(118);
                            columns.AddComponentParameter(119, "Title", "DetailType");
                            columns.AddComponentParameter(120, "Data", "DetailType");
                            columns.AddComponentParameter(121, "Visible", false);
                            columns.CloseComponent();
                            columns.AddMarkupContent(122, "\r\n                ");

                            columns.OpenComponent<DataColumn>(123);
                            columns.AddComponentParameter(124, "Title", "Spouse");
                            columns.AddComponentParameter(125, "Data", "Spouse");
                            columns.AddComponentParameter(126, "Visible", false);
                            columns.CloseComponent();
                            columns.AddMarkupContent(127, "\r\n                ");

                            columns.OpenComponent<LinkDataColumn>(128);
                            columns.AddComponentParameter(129, "Title", LocalResources.sDescription);
                            columns.AddComponentParameter(130, "Data", "ShortDescription");
                            columns.AddComponentParameter(131, "Width", (int?)35);
                            columns.AddComponentParameter(132, "Significance", DataColumn.ColumnSignificance.normal);
                            columns.AddComponentParameter(133, "OnGetText", new Func<DataColumn.RenderArgs, string>(arg =>
                            {
                                // text starts as the column's own data text. With no row it is
                                // returned unchanged, so the cell shows the raw ShortDescription.
                                var text = arg.Data;
                                if (arg.Row != null)
                                {
                                    var dto = arg.Row as TaxDocumentsListDto;
                                    // The detail type's display name is added only when a detail
                                    // type is set. The description text is rebuilt from
                                    // ShortDescription here.
                                    if (dto.DetailType != default)
                                    {
                                        // For ShortDescription "A" and a detail type whose display
                                        // name is "B", text becomes "A - B". With Spouse "C", the
                                        // next step turns it into "A - B C". With no detail type
                                        // it would be "A C".
                                        text = dto.ShortDescription + " - " + dto.DetailType.GetDisplayName();
                                    }

                                    // A spouse name, when present, is added after the description
                                    // so the reader can tell the spouse's document from the
                                    // taxpayer's own.
                                    if (!string.IsNullOrEmpty(dto.Spouse))
                                    {
                                        text += " " + dto.Spouse;
                                    }

                                    // A simplified form ignores the detail type and spouse suffix
                                    // built above. It shows its own Description, or the type's
                                    // display name when the description is empty.
                                    if (dto.Type.Equals(TaxDocumentType.FormularioSimplificado))
                                    {
                                        // For example, a simplified form with Description "D"
                                        // shows just "D" even when it has a spouse and a detail
                                        // type.
                                        text = !string.IsNullOrEmpty(dto.Description)
                                            ? dto.Description
                                            : dto.Type.GetDisplayName<TaxDocumentType>();
                                    }
                                }

                                // The returned string is the link text only. Clicking it is
                                // handled separately by OnClick below.
                                return text;
                            }));
                            // The link opens the details dialog for the clicked row's Id. A click
                            // with no row does nothing.
                            columns.AddComponentParameter(134, "OnClick", EventCallback.Factory.Create<LinkDataColumn.LinkRenderArgs>(this, async arg =>
                            {
                                if (arg.Row != null)
                                {
                                    var dto = arg.Row as TaxDocumentsListDto;
                                    await _docDetailsDialogRef.Show(dto.Id);
                                }
                            }));
                            columns.CloseComponent();
                            columns.AddMarkupContent(135, "\r\n                ");

                            columns.OpenComponent<EnumDataColumn<DocumentTypeCategory>>(136);
                            columns.AddComponentParameter(137, "Title", LocalResources.sCategory);
                            columns.AddComponentParameter(138, "Data", "Category");
                            columns.AddComponentParameter(139, "BadgeColor", (BadgeColor?)BadgeColor.Light_Warning);
                            columns.AddComponentParameter(140, "Width", (int?)15);
                            // The default color and cell data passed in are ignored, and the color
                            // is chosen from the row's Category alone. A category not listed below
                            // gets Primary.
                            columns.AddComponentParameter(141, "OnDynamicBadgeColor", new Func<BadgeColor, string, object, BadgeColor>((bcolor, data, row) =>
                            {
                                switch ((row as TaxDocumentsListDto).Category)
                                {
                                    case DocumentTypeCategory.ReceiptOrInvoice:
                                        return BadgeColor.Warning;
                                    case DocumentTypeCategory.Petty:
                                        return BadgeColor.Danger;
                                    case DocumentTypeCategory.Income:
                                        return BadgeColor.Success;
                                    case DocumentTypeCategory.Tax:
                                        return BadgeColor.Info;
                                    case DocumentTypeCategory.Summary:
                                        return BadgeColor.Light_Danger;
                                    case DocumentTypeCategory.Balance:
                                        return BadgeColor.Dark;
                                    case DocumentTypeCategory.Report:
                                        return BadgeColor.Light_Success;
                                    default:
                                        return BadgeColor.Primary;
                                }
                            }));
                            columns.CloseComponent();
                            columns.AddMarkupContent(142, "\r\n                ");

                            columns.OpenComponent<DataColumn>(143);
                            columns.AddComponentParameter(144, "Title", LocalResources.sPeriod);
                            columns.AddComponentParameter(145, "Data", "Period");
                            columns.AddComponentParameter(146, "Width", (int?)15);
                            columns.AddComponentParameter(147, "Significance", DataColumn.ColumnSignificance.normal);
                            // A month period such as 3 is formatted by ToMonthString. A yearly
                            // period shows the Year field, so a row whose Year is 2 and PeriodType
                            // is Year shows "2" whatever Period holds.
                            columns.AddComponentParameter(148, "OnRender", new Func<DataColumn.RenderArgs, string>(arg =>
                            {
                                if (arg.Row != null)
                                {
                                    var dto = arg.Row as TaxDocumentsListDto;
                                    // Months, trimesters and years share the Period field, and
                                    // PeriodType decides how to read it. A type not matched below
                                    // shows as an empty cell.
                                    if (dto.PeriodType == StatementTaxPeriodType.Month)
                                    {
                                        return dto.Period.ToMonthString();
                                    }

                                    if (dto.PeriodType == StatementTaxPeriodType.Trimester)
                                    {
                                        // A trimester period is stored with an offset of 100, the
                                        // same 101 to 104 keys used by the period filter.
                                        // Subtracting 100 turns 103 into 3 before it is formatted.
                                        return (dto.Period - 100).ToTrimesterString();
                                    }

                                    if (dto.PeriodType == StatementTaxPeriodType.Year)
                                    {
                                        // For a yearly period the cell shows the Year field, not
                                        // Period.
                                        return dto.Year.ToString();
                                    }
                                }

                                // Also returned when the row is missing, so the cell is blank
                                // rather than showing the raw Period number.
                                return string.Empty;
                            }));
                            columns.CloseComponent();
                            columns.AddMarkupContent(149, "\r\n                \r\n                ");

                            columns.OpenComponent<DateDataColumn>(150);
                            columns.AddComponentParameter(151, "Title", LocalResources.sSubmissionDate);
                            columns.AddComponentParameter(152, "Data", "SubmissionDate");
                            // The format puts a two-digit day first, then a two-digit month and a
                            // four-digit year, separated by slashes.
                            columns.AddComponentParameter(153, "DateTimeFormat", "dd/MM/yyyy");
                            columns.AddComponentParameter(154, "Width", (int?)15);
                            columns.CloseComponent();
                            columns.AddMarkupContent(155, "\r\n                ");

                            columns.OpenComponent<DataColumn>(156);
                            columns.AddComponentParameter(157, "Title", LocalResources.sSubmissionNumber);
                            columns.AddComponentParameter(158, "Data", "SubmissionNumber");
                            columns.AddComponentParameter(159, "Width", (int?)10);
                            // For example "0" and "00" both parse to 0 and show "-". "17" parses
                            // to 17 and keeps the column's data text. "A-7" does not parse and is
                            // shown as "A-7".
                            columns.AddComponentParameter(160, "OnRender", new Func<DataColumn.RenderArgs, string>(arg =>
                            {
                                var text = arg.Data;
                                if (arg.Row != null)
                                {
                                    var dto = arg.Row as TaxDocumentsListDto;
                                    int result;
                                    // A numeric submission number of 0 is shown as "-". Any other
                                    // number keeps the column's own data text. A non-numeric value
                                    // is shown as it is.
                                    if (int.TryParse(dto.SubmissionNumber, out result))
                                    {
                                        if (result == 0)
                                        {
                                            text = "-";
                                        }
                                    }
                                    else
                                    {
                                        text = dto.SubmissionNumber;
                                    }
                                }

                                return text;
                            }));
                            columns.CloseComponent();
                            columns.AddMarkupContent(161, "\r\n                ");

                            // The Kind value is shown by the enum column for PeriodKindEnum, the
                            // same kind the kind filter selects.
                            columns.OpenComponent<EnumDataColumn<PeriodKindEnum>>(162);
                            columns.AddComponentParameter(163, "Title", LocalResources.sKind);
                            columns.AddComponentParameter(164, "Data", "Kind");
                            columns.AddComponentParameter(165, "Width", (int?)10);
                            columns.CloseComponent();
                            columns.AddMarkupContent(166, "\r\n                ");

                            // The action strings declared here are matched by the OnClick handler
                            // below, so a new entry needs a matching branch there.
                            columns.OpenComponent<ActionMenuDataColumn>(167);
                            columns.AddComponentParameter(168, "ClassName", "dt-right");
                            columns.AddComponentParameter(169, "Width", (int?)3);
                            columns.AddComponentParameter(170, "Actions", new ActionMenuDataColumn.ActionMenu[]
                            {
                                new ActionMenuDataColumn.ActionMenu
                                {
                                    Action = "download",
                                    Text = LocalResources.sDownload,
                                },
                                new ActionMenuDataColumn.ActionMenu
                                {
                                    Action = "send",
                                    Text = LocalResources.sSendFile,
                                },
                            });
                            columns.AddComponentParameter(171, "OnClick", EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, async arg =>
                            {
                                // The download URL carries the row's Id as documentId, and
                                // DownloadHandler fetches from it while the wait dialog is shown.
                                if (arg.MenuItem.Action == "download")
                                {
                                    // A download with no row would fail when it reads dto.Id.
                                    var dto = (arg.Row != null) ? (TaxDocumentsListDto)arg.Row : null;
                                    // The wait dialog is handed over so it is shown while the
                                    // download link is fetched.
                                    await DownloadHandler.DownloadFile(
                                        $"/tfl/GetDownloadUrl?documentId={dto.Id}",
                                        _uploadWaitDialog,
                                        true
                                    );
                                }

                                // Checked with a separate if, not else, but an action string can
                                // match only one branch.
                                if (arg.MenuItem.Action == "send")
                                {
                                    var dto = (arg.Row != null) ? (TaxDocumentsListDto)arg.Row : null;
                                    if (dto != null)
                                    {
                                        // A send started from a row sets the wizard's DocumentId
                                        // before the wizard opens. With no row, the wizard opens
                                        // with whatever DocumentId it held before.
                                        _taxDocumentsWizard.DocumentId = dto.Id;
                                    }

                                    // The wizard is opened whether or not a row was found.
                                    await _taxDocumentsWizard.Show();
                                }
                            }));
                            columns.CloseComponent();
                        }));
                        // Captured last inside the card body, after all columns are declared;
                        // OnRefresh and ApplyFilterAndSearch depend on this reference.
                        cardBody.AddComponentReferenceCapture(172, value => Datatable = (Datatable<TaxDocumentsListDto>)value);
                        cardBody.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(173, "\r\n\r\n");

            // The wait dialog's text is the download-wait message, since its main user here is the
            // row download action.
            builder.OpenComponent<PleaseWaitDialog>(174);
            builder.AddComponentParameter(175, "Text", LocalResources.sDownloadDocumentWaitMessage);
            builder.AddComponentReferenceCapture(176, value => _uploadWaitDialog = (PleaseWaitDialog)value);
            builder.CloseComponent();
            builder.AddMarkupContent(177, "\r\n");

            // Rendered at page level, outside the card, so both the toolbar button and the row
            // action can open it.
            builder.OpenComponent<TaxDocumentsWizard>(178);
            builder.AddComponentReferenceCapture(179, value => _taxDocumentsWizard = (TaxDocumentsWizard)value);
            builder.CloseComponent();
            builder.AddMarkupContent(180, "\r\n");

            builder.OpenComponent<DocDetailsDialog>(181);
            // This passes the wizard and wait dialog references as they are during this render.
            // They are captured only once their own components render, so this dialog sees null on
            // the first pass and the real references from a later render on.
            builder.AddComponentParameter(182, "TaxDocumentsWizard", _taxDocumentsWizard);
            builder.AddComponentParameter(183, "UploadWaitDialog", _uploadWaitDialog);
            builder.AddComponentReferenceCapture(184, value => _docDetailsDialogRef = (DocDetailsDialog)value);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // The base initialization runs before the sync settings are set, so this page's values
            // replace any the base sets.
            base.OnInitialized();
            // Breadcrumbs and table reloads wait for the second sync, so the table is reloaded
            // once the data behind it has synced.
            BreadcrumbSyncType = SyncType.secondTime;
            RefreshSyncType = new[] { SyncType.secondTime };
        }

        protected override async Task OnRefresh(SyncType syncType, bool allSyncsCompleted)
        {
            // The base page's refresh handling finishes before the table reload starts.
            await base.OnRefresh(syncType, allSyncsCompleted);
            // The table is reloaded so rows fetched before the sync finished are replaced.
            await Datatable.Reload();
        }

        protected override async Task OnInitializedAsync()
        {
            // Base initialization finishes before the filter menu is blocked, so the menu's
            // element is blocked only while the choice requests run.
            await base.OnInitializedAsync();

            // The filter menu stays blocked until both choice lists have loaded. The finally block
            // releases it even when a request throws, and the exception is still passed on.
            await BlockUI.Block("tfl-fmenu");

            try
            {
                // The requests run one after the other. If the category request throws, the kind
                // request is not made and the kind dropdown stays without choices.
                await GetDocumentCategoryFilter();
                await GetDocumentPeriodKindFilter();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Releasing the same id that was blocked is required, or the menu would stay
                // covered after a failed request.
                await BlockUI.Release("tfl-fmenu");
            }
        }

        /// <summary>
        /// This keeps the current category choices when the server returns null.
        /// </summary>
        private async Task GetDocumentCategoryFilter()
        {
            // GetModel is the HttpClient extension imported statically. It is awaited here, so the
            // category request ends before the kind request starts.
            var docCategoryFilterValues = await Http.GetModel<Dictionary<int, string>>(
                "tfl/doc-category-filter"
            );

            // An empty dictionary passes this check, so it replaces earlier choices and leaves the
            // dropdown with no options.
            if (docCategoryFilterValues != null)
            {
                _docCategoryFilterValues = docCategoryFilterValues;
            }
        }

        /// <summary>
        /// This keeps the current kind choices when the server returns null.
        /// </summary>
        private async Task GetDocumentPeriodKindFilter()
        {
            var docPeriodKindFilterValues = await Http.GetModel<Dictionary<int, string>>(
                "tfl/doc-periodKind-filter"
            );

            // As with categories, only a null response is ignored. An empty one empties the kind
            // dropdown.
            if (docPeriodKindFilterValues != null)
            {
                _docPeriodKindFilterValues = docPeriodKindFilterValues;
            }
        }

        /// <summary>
        /// Reset and apply both run the same search, so the table always matches the menu's current
        /// filter state.
        /// </summary>
        private async Task OnResetFilter(Metronic.Components.Menu.FilterMenu fmenu)
        {
            // This handler does not change fmenu.Filters itself. It searches with whatever the
            // menu's Filters hold when OnReset fires.
            await ApplyFilterAndSearch(fmenu, SearchInput);
        }

        private async Task OnApplyFilter(Metronic.Components.Menu.FilterMenu fmenu)
        {
            await ApplyFilterAndSearch(fmenu, SearchInput);
        }

        /// <summary>
        /// Both the filter menu events and the search box's key-up event end here, so it is the
        /// single place where filters are shaped before being sent.
        /// </summary>
        private async Task ApplyFilterAndSearch(Metronic.Components.Menu.FilterMenu fmenu, Search search)
        {
            // The changes are made on a clone of the filters, so the filter menu keeps its own
            // per-group selections when it shows again. The key check reads the live filters, but
            // the edits go to the clone.
            var filters = fmenu.Filters.Clone();

            if (fmenu.Filters.ContainsKey("period"))
            {
                // The period entry holds one key per picked group, such as "year", "trimester" and
                // "month", and the steps below rewrite this inner dictionary.
                Dictionary<string, string> periods = filters["period"];

                if (periods.ContainsKey("trimester") == true)
                {
                    // Trimester picks are folded into the "period" entry and the "trimester" key
                    // is removed. Trimester keys are 101 to 104 and month keys are 1 to 12, so one
                    // joined list stays unambiguous. For example, picks of Q2 and March become
                    // "102|3". If "period" already holds a value, the new one is appended after a
                    // "|".
                    periods["period"] = periods.ContainsKey("period")
                        ? periods["period"] + "|" + periods["trimester"]
                        : periods["trimester"];
                    // Removing the key after folding means the search never receives trimester
                    // picks under both "trimester" and "period".
                    periods.Remove("trimester");
                }

                if (periods.ContainsKey("month") == true)
                {
                    // Months are appended after any trimesters, so the joined value keeps
                    // trimesters first. Once folded, the "month" key is removed and the search
                    // gets one "period" list instead of separate group keys.
                    periods["period"] = periods.ContainsKey("period")
                        ? periods["period"] + "|" + periods["month"]
                        : periods["month"];
                    // Worked through: picks of year Y, Q1 and February start as year "Y",
                    // trimester "101" and month "2", and end as year "Y" and period "101|2".
                    periods.Remove("month");
                }
            }

            // The current text in the search box is always sent together with the filters.
            // Searching by typing and applying the filter menu therefore never drop each other's
            // criteria.
            await Datatable.SearchTable(search.InputValue, filters);
        }
    }
}
