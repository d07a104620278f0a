/*
 * Shows the signed-in user's account sidebar: avatar, name, username, subscription title and end
 * date, and storage use with a progress bar. OnInitializedAsync fills the state in two stages. It
 * first awaits the sidebar data from TenantState and renders, then fetches storage figures over
 * HTTP and renders again. BuildRenderTree reads that state on each render, so values that are not
 * loaded yet show as empty text, a zero bar, or the buy-storage link. The avatar and subscription
 * end date come straight from TenantState at render time, not from the loaded DTO.
 */
using Common.Libs.Extensions;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Cronus;
using QuateNor.Shared.Resources;
using System;
using System.Threading.Tasks;

namespace QuateNor.Client.Pages.Account;

/// <summary>
/// Sidebar card component; it gets TenantState, Http and LocalResources from ApplicationComponent
/// and keeps only the loaded display values as its own state.
/// </summary>
public class UserSidebar : ApplicationComponent
{
    /// <summary>
    /// Stays null until TenantState.UserSidebarInfo completes, so every read in the render tree
    /// uses ?. and renders nothing for name, username and title before then.
    /// </summary>
    private QuateNor.Shared.Models.Account.UserSidebarDto Data { get; set; }
    /// <summary>
    /// Stays 0 until storage info arrives, so the bar first renders empty.
    /// </summary>
    private double StoragePercentage { get; set; }
    /// <summary>
    /// Starts empty so the description div renders blank text instead of null before the HTTP call
    /// returns.
    /// </summary>
    private string StorageDescription { get; set; } = string.Empty;
    /// <summary>
    /// Null until loaded and also when the service returns no end date; in both cases the render
    /// shows the buy-storage link instead of an expiry date.
    /// </summary>
    private DateTime? StorageEndDate { get; set; }

    /// <summary>
    /// Runs base initialization first, then loads profile data and storage data in sequence,
    /// rendering after each so the cheaper data shows without waiting for the HTTP request.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        Data = await TenantState.UserSidebarInfo;

        // Renders name, username and title now; without this call they would stay blank until the
        // storage request below also finished.
        StateHasChanged();

        // Fetches the used space, total space and optional end date from the account/StorageInfo
        // endpoint.
        var storageInfo = await Http.GetModel<CronusStorageAvailableSpaceDto>("account/StorageInfo");
        // Math.Max makes the divisor at least 1, so a total of 0 does not divide by zero. For
        // example, Used 250 and Total 1000 give 100 * 250 / 1000 = 25; Used 0 and Total 0 give 0 /
        // 1 = 0.
        StoragePercentage = 100L * storageInfo.Used / Math.Max(storageInfo.Total, 1);
        // Both sizes go through ToStorageString and are joined by the localized sFrom word, giving
        // text such as the used size, the word, then the total size.
        StorageDescription = $"{storageInfo.Used.ToStorageString()} {LocalResources.sFrom} {storageInfo.Total.ToStorageString()}";
        StorageEndDate = storageInfo.EndDate;

        // Second render picks up the percentage, description and end date set above.
        StateHasChanged();
    }

    /// <summary>
    /// Builds the card with RenderTreeBuilder. Each numeric argument is a sequence number that
    /// Blazor uses to match frames between renders while diffing, so each number must stay fixed to
    /// its place in the tree. Nested ChildContent lambdas each get their own builder parameter for
    /// the next level down.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Outer card; Classes takes an array of styling enums that the Metronic components turn
        // into CSS classes.
        __builder.OpenComponent<Card>(0);
        __builder.AddComponentParameter(1, "Classes", new global::System.Enum[] {
            Margin.Mb5,
            Margin.MbXl8 });
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<CardBody>(3);
            __builder2.AddComponentParameter(4, "Classes", new global::System.Enum[] {
                Metronic.Enums.Padding.Pt15 });
            __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Div>(6);
                __builder3.AddComponentParameter(7, "Classes", new global::System.Enum[] {
                    Display.Flex,
                    FlexAlign.Center,
                    Margin.Mb5,
                    FlexDirection.Column });
                __builder3.AddAttribute(8, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<Div>(9);
                    __builder4.AddComponentParameter(10, "Classes", new global::System.Enum[] {
                        Symbol.SymbolRoot,
                        SymbolSize.Size80px,
                        Symbol.SymbolCircle,
                        Margin.Mb7 });
                    __builder4.AddAttribute(11, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<Img>(12);
                        // Falls back to the bundled blank avatar image when TenantState.Avatar is
                        // null or empty, so the img never gets an empty src.
                        __builder5.AddComponentParameter(13, "Src", string.IsNullOrEmpty(TenantState.Avatar) ? "/_content/Metronic/assets/media/avatars/blank.png" : TenantState.Avatar);
                        __builder5.AddComponentParameter(14, "Alt", "image");
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(15, "\r\n            \r\n            \r\n            ");
                    __builder4.OpenComponent<Div>(16);
                    __builder4.AddComponentParameter(17, "Classes", new global::System.Enum[] {
                        FontSize.Large,
                        TextColor.Gray800,
                        FontWeight.Bold,
                        Margin.Mb1,
                        TextPosition.Center });
                    __builder4.AddAttribute(18, "ChildContent", (RenderFragment)((__builder5) => {
                        // Null before Data loads, which AddContent renders as no text.
                        __builder5.AddContent(19, Data?.Name);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(20, "\r\n            \r\n            \r\n            ");
                    __builder4.OpenComponent<Div>(21);
                    __builder4.AddComponentParameter(22, "Classes", new global::System.Enum[] {
                        FontSize.Base,
                        FontWeight.SemiBold,
                        TextColor.Primary,
                        Margin.Mb6 });
                    __builder4.AddAttribute(23, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(24, Data?.Username);
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(25, "\r\n\r\n        ");
                __builder3.OpenComponent<Separator>(26);
                __builder3.AddComponentParameter(27, "Classes", new global::System.Enum[] {
                    Margin.Mb7 });
                __builder3.AddComponentParameter(28, "LineStyle", Metronic.Enums.SeparatorLineStyle.Dashed);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(29, "\r\n\r\n        ");
                __builder3.OpenComponent<Div>(30);
                __builder3.AddComponentParameter(31, "Classes", new global::System.Enum[] {
                    Display.Flex,
                    FontSize.Regular,
                    Padding.Py3,
                    FlexAlign.Stack });
                __builder3.AddAttribute(32, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<Div>(33);
                    __builder4.AddComponentParameter(34, "Classes", new global::System.Enum[] {
                        FontWeight.Bold,
                        FontSize.Base });
                    __builder4.AddAttribute(35, "ChildContent", (RenderFragment)((__builder5) => {
                        // Section heading for the subscription; the link beside it opens the
                        // external profile page.
                        __builder5.AddContent(36, LocalResources.sSubscription);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(37, "\r\n            ");
                    __builder4.OpenComponent<UrlLink>(38);
                    // Target.Blank opens the profile redirect in a new tab, so the user keeps this
                    // page open.
                    __builder4.AddComponentParameter(39, "HRef", "/redirect/ToCronusProfile");
                    __builder4.AddComponentParameter(40, "Target", Metronic.Enums.Target.Blank);
                    __builder4.AddComponentParameter(41, "Classes", new global::System.Enum[] {
                        ButtonProperties.Outline,
                        ButtonSize.Small,
                        ButtonColor.Primary });
                    __builder4.AddAttribute(42, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(43, LocalResources.sEdit);
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(44, "\r\n\r\n        ");
                __builder3.OpenComponent<Div>(45);
                __builder3.AddComponentParameter(46, "Classes", new global::System.Enum[] {
                    FontSize.Small });
                __builder3.AddAttribute(47, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<Div>(48);
                    __builder4.AddComponentParameter(49, "Classes", new global::System.Enum[] {
                        FontWeight.Bold,
                        Margin.Mt5 });
                    __builder4.AddAttribute(50, "ChildContent", (RenderFragment)((__builder5) => {
                        // Subscription title label, followed by the title from Data in muted text.
                        __builder5.AddContent(51, LocalResources.sTitle);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(52, "\r\n            ");
                    __builder4.OpenComponent<Div>(53);
                    __builder4.AddComponentParameter(54, "Classes", new global::System.Enum[] {
                        TextColor.Muted });
                    __builder4.AddAttribute(55, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(56, Data?.Title);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(57, "\r\n            ");
                    __builder4.OpenComponent<Div>(58);
                    __builder4.AddComponentParameter(59, "Classes", new global::System.Enum[] {
                        FontWeight.Bold,
                        Margin.Mt5 });
                    __builder4.AddAttribute(60, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(61, LocalResources.sEnd);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(62, "\r\n            ");
                    __builder4.OpenComponent<Div>(63);
                    __builder4.AddComponentParameter(64, "Classes", new global::System.Enum[] {
                        TextColor.Muted });
                    __builder4.AddAttribute(65, "ChildContent", (RenderFragment)((__builder5) => {
                        // Read from TenantState on each render rather than from Data. A null date
                        // renders nothing. In the custom format, "/" is the culture's date
                        // separator, so the output depends on the current culture.
                        __builder5.AddContent(66, TenantState.ExpirationDate?.ToString("dd/MM/yyyy"));
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(67, "\r\n\r\n        ");
                __builder3.OpenComponent<Separator>(68);
                __builder3.AddComponentParameter(69, "Classes", new global::System.Enum[] {
                    Margin.Mb7,
                    Margin.Mt7 });
                __builder3.AddComponentParameter(70, "LineStyle", Metronic.Enums.SeparatorLineStyle.Dashed);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(71, "\r\n\r\n        ");
                __builder3.OpenComponent<Div>(72);
                __builder3.AddComponentParameter(73, "Classes", new global::System.Enum[] {
                    FontSize.Small });
                __builder3.AddAttribute(74, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<Div>(75);
                    __builder4.AddComponentParameter(76, "Classes", new global::System.Enum[] {
                        FontWeight.Bold,
                        Margin.Mt5 });
                    __builder4.AddAttribute(77, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(78, LocalResources.sStorage);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(79, "\r\n            ");
                    // Storage bar; Percentage is whatever OnInitializedAsync computed, 0 until the
                    // storage call completes.
                    __builder4.OpenComponent<ProgressBar>(80);
                    __builder4.AddComponentParameter(81, "Classes", new global::System.Enum[] {
                        Margin.Mt2,
                        Height.Height6 });
                    __builder4.AddComponentParameter(82, "Percentage", StoragePercentage);
                    __builder4.AddComponentParameter(83, "Color", Metronic.Enums.BackgroundColor.WarningSolid);
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(84, "\r\n            ");
                    __builder4.OpenComponent<Div>(85);
                    __builder4.AddComponentParameter(86, "Classes", new global::System.Enum[] {
                        TextColor.Muted,
                        TextColor.Primary,
                        Margin.Mt1 });
                    __builder4.AddComponentParameter(87, "Style", "float: left");
                    __builder4.AddAttribute(88, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(89, StorageDescription);
                    }));
                    __builder4.CloseComponent();
                    // A known storage end date shows as an expiry label. With no end date,
                    // including before the storage info loads, a purchase link shows in the same
                    // right-floated spot instead.
                    if (StorageEndDate.HasValue)
                    {
                        // This branch uses sequence numbers 90 to 96 and the else branch uses 97
                        // to 106, so the diff sees switching branches as replacing content rather
                        // than changing it in place.
                        __builder4.OpenComponent<Div>(90);
                        __builder4.AddComponentParameter(91, "Classes", new global::System.Enum[] {
                            TextColor.Muted,
                            TextColor.Primary,
                            Margin.Mt1 });
                        __builder4.AddComponentParameter(92, "Style", "float: right");
                        __builder4.AddAttribute(93, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(94, LocalResources.sExpiry);
                            __builder5.AddContent(95, ": ");
                            // Same culture-dependent date format as the subscription end date
                            // above.
                            __builder5.AddContent(96, StorageEndDate?.ToString("dd/MM/yyyy"));
                        }));
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.OpenComponent<Div>(97);
                        __builder4.AddComponentParameter(98, "Classes", new global::System.Enum[] {
                            TextColor.Muted,
                            TextColor.Primary,
                            Margin.Mt1 });
                        __builder4.AddComponentParameter(99, "Style", "float: right");
                        __builder4.AddAttribute(100, "ChildContent", (RenderFragment)((__builder5) => {
                            // Button-styled link to the storage purchase redirect, opened in a new
                            // tab.
                            __builder5.OpenComponent<UrlLink>(101);
                            __builder5.AddComponentParameter(102, "HRef", "./redirect/ToCronusStorage");
                            __builder5.AddComponentParameter(103, "Target", Metronic.Enums.Target.Blank);
                            __builder5.AddComponentParameter(104, "Classes", new global::System.Enum[] {
                                ButtonSize.Small,
                                ButtonColor.Primary });
                            __builder5.AddAttribute(105, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.AddContent(106, LocalResources.sBuyStorage);
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
