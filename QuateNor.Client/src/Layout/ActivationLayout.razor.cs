/*
 * Renders the activation page shell as a two-column flex layout. The main column holds the routed
 * page Body and a footer with a language switcher and a logout link; the aside shows a themed
 * background image, a logo, an illustration and localized heading and text. The Layout attribute
 * nests the whole layout inside MasterInit. On initialization it builds a theme helper over the
 * injected JS runtime and marks the body as page-loading. After the first render it adds app-black
 * to the body and removes the reset-transition attribute.
 */
using System;
using System.Threading.Tasks;
using Common.Libs.Consts;
using Common.Localization;
using Metronic;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Metronic.Layout.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Layout
{
    /// <summary>
    /// A layout can have its own layout, so MasterInit wraps this component and renders it as its
    /// Body.
    /// </summary>
    [Layout(typeof(MasterInit))]
    public class ActivationLayout : LayoutComponentBase
    {
        /// <summary>
        /// Blazor injects this before OnInitialized runs, which is why OnInitialized and the render
        /// hooks can dereference JS! without a null check.
        /// </summary>
        [Inject]
        private IKTJSRuntime? JS { get; set; }

        /// <summary>
        /// Set once in OnInitialized; no other member of this class reads it.
        /// </summary>
        private IKTThemeHelpers? _helper;

        /// <summary>
        /// Builds the tree that equivalent Razor markup would: each Open/Close pair nests, and each
        /// ChildContent lambda renders the children of the component opened just before it. The
        /// integer sequence numbers are fixed literals that rise in source order. Blazor's diff
        /// relies on them staying the same between renders, so any new node needs a new unused
        /// literal rather than a computed value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Div>(0);
            __builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexDirection.Column, FlexLayout.Root });
            __builder.AddComponentParameter(2, "Id", "kt_app_root");
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(root =>
            {
                root.OpenComponent<Div>(4);
                root.AddComponentParameter(5, "Classes", new Enum[] { Display.Flex, FlexDirection.Column, FlexDirection.LgRow, FlexDirection.ColumnFluid });
                root.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Div>(7);
                    // Order2/OrderLg1 here, paired with the aside's Order1/OrderLg2, puts the
                    // aside first on narrow screens and this main column first from the lg
                    // breakpoint up.
                    row.AddComponentParameter(8, "Classes", new Enum[] { Display.Flex, FlexDirection.Column, FlexLayout.RowFluid, Width.WLg50, Padding.P10, OrderOption.Order2, OrderOption.OrderLg1 });
                    row.AddAttribute(9, "ChildContent", (RenderFragment)(main =>
                    {
                        main.OpenComponent<Div>(10);
                        main.AddComponentParameter(11, "Classes", new Enum[] { Display.Flex, FlexAlign.Center, FlexDirection.Column, FlexDirection.LgRowFluid });
                        main.AddAttribute(12, "ChildContent", (RenderFragment)(center =>
                        {
                            center.OpenComponent<Div>(13);
                            center.AddComponentParameter(14, "Classes", new Enum[] { Width.WLg500px, Padding.P10 });
                            center.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                            {
                                // Body is the routed page content, placed in a column capped by
                                // WLg500px.
                                content.AddContent(16, Body);
                            }));
                            center.CloseComponent();
                        }));
                        main.CloseComponent();

                        // This is the second child of the main column, so the footer follows the
                        // page content inside the same flex container.
                        main.OpenComponent<Div>(17);
                        main.AddComponentParameter(18, "Classes", new Enum[] { Width.WLg500px, Display.Flex, FlexAlign.Stack, Padding.Px10, Margin.MxAuto });
                        main.AddAttribute(19, "ChildContent", (RenderFragment)(footer =>
                        {
                            footer.OpenComponent<Div>(20);
                            footer.AddComponentParameter(21, "Classes", new Enum[] { Margin.Ms5 });
                            footer.AddAttribute(22, "ChildContent", (RenderFragment)(langs =>
                            {
                                langs.OpenComponent<LanguageButton>(23);
                                // LanguageButton receives the languages in this array order, with
                                // Greek first.
                                langs.AddComponentParameter(24, "Langs", new Language[] { Languages.Greek, Languages.English });
                                langs.CloseComponent();
                            }));
                            footer.CloseComponent();

                            footer.OpenComponent<Div>(25);
                            footer.AddComponentParameter(26, "Classes", new Enum[] { Display.Flex, FontWeight.Bold, TextColor.Gray700, Gap.Gap5, FontSize.Base });
                            footer.AddAttribute(27, "ChildContent", (RenderFragment)(links =>
                            {
                                links.OpenComponent<UrlLink>(28);
                                links.AddComponentParameter(29, "ForceLoad", true);
                                // The address is relative, so it resolves against the document's
                                // base address.
                                links.AddComponentParameter(30, "HRef", "session/logout");
                                links.AddAttribute(31, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddContent(32, GlobalResources.sLogout);
                                }));
                                links.CloseComponent();
                            }));
                            footer.CloseComponent();
                        }));
                        main.CloseComponent();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<Div>(33);
                    row.AddComponentParameter(34, "Classes", new Enum[] { Display.Flex, FlexDirection.LgRowFluid, Width.WLg50, BackgroundImageSize.Auto, BackgroundImagePositions.Center, OrderOption.Order1, OrderOption.OrderLg2 });
                    // The background URL comes from KTTheme.GetAssetPath on every render, while
                    // the Img sources below are plain relative paths passed without that lookup.
                    // KTTheme must already be injected, because the null-forgiving operator skips
                    // any check.
                    row.AddComponentParameter(35, "Style", "background-image: url(" + KTTheme!.GetAssetPath("media/misc/auth-bg.png") + ")");
                    row.AddAttribute(36, "ChildContent", (RenderFragment)(aside =>
                    {
                        aside.OpenComponent<Div>(37);
                        aside.AddComponentParameter(38, "Classes", new Enum[] { Display.Flex, FlexDirection.Column, FlexAlign.Center, Padding.Py7, Padding.PyLg15, Padding.Px5, Padding.PxMd15, Width.W100 });
                        aside.AddAttribute(39, "ChildContent", (RenderFragment)(panel =>
                        {
                            panel.OpenComponent<UrlLink>(40);
                            panel.AddComponentParameter(41, "HRef", "https://www.vendor.example/");
                            panel.AddComponentParameter(42, "Target", (Target?)Target.Blank);
                            panel.AddComponentParameter(43, "Classes", new Enum[] { Margin.Mb8, Margin.Mt20 });
                            panel.AddAttribute(44, "ChildContent", (RenderFragment)(logo =>
                            {
                                logo.OpenComponent<Img>(45);
                                logo.AddComponentParameter(46, "Alt", "Logo");
                                logo.AddComponentParameter(47, "Src", "media/logos/financials-logo-dark.svg");
                                logo.AddComponentParameter(48, "Classes", new Enum[] { Height.H60px, Height.HLg75px, Margin.Mb15, Margin.Mt8 });
                                logo.CloseComponent();
                            }));
                            panel.CloseComponent();

                            panel.OpenComponent<Img>(49);
                            // Display.None together with Display.MdBlock hides the illustration
                            // below the md breakpoint.
                            panel.AddComponentParameter(50, "Classes", new Enum[] { Display.None, Display.MdBlock, Margin.MxAuto, Width.W250px, Width.WMd300px, Width.WXl450px, Margin.Mb18, Margin.MtMd5 });
                            panel.AddComponentParameter(51, "Src", "media/misc/activation-page.png");
                            panel.AddComponentParameter(52, "Alt", "activation-page");
                            panel.CloseComponent();

                            panel.OpenComponent<H1>(53);
                            panel.AddComponentParameter(54, "Classes", new Enum[] { Display.MdBlock, TextColor.White, FontSize.Fs2qx, FontWeight.Bolder, TextPosition.Center, Margin.Mb15 });
                            panel.AddComponentParameter(55, "ExtraClasses", "");
                            panel.AddAttribute(56, "ChildContent", (RenderFragment)(header =>
                            {
                                // The heading and body text come from LocalResources, whereas the
                                // logout label uses GlobalResources.
                                header.AddContent(57, LocalResources.sActivationPageHeader);
                            }));
                            panel.CloseComponent();

                            panel.OpenComponent<Div>(58);
                            panel.AddComponentParameter(59, "Classes", new Enum[] { Display.MdBlock, TextColor.White, TextPosition.Center, Width.W75 });
                            // fs-base is passed as a raw class string through ExtraClasses,
                            // alongside the typed Classes list.
                            panel.AddComponentParameter(60, "ExtraClasses", "fs-base");
                            panel.AddAttribute(61, "ChildContent", (RenderFragment)(body =>
                            {
                                body.OpenComponent<Paragraph>(62);
                                body.AddAttribute(63, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddContent(64, LocalResources.sActivationPageText);
                                }));
                                body.CloseComponent();
                            }));
                            panel.CloseComponent();
                        }));
                        aside.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                root.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // The helper wraps the injected runtime; JS! relies on Blazor having injected it
            // before OnInitialized.
            _helper = new KTThemeHelpers(JS!);
            // Sets data-kt-app-page-loading to on through the helper, before the first render
            // happens.
            _helper.addBodyAttribute("data-kt-app-page-loading", "on");
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // The check limits this to the first render, so the class is added once per layout
            // instance instead of after every re-render.
            if (firstRender)
            {
                // The call is not awaited, so OnAfterRender returns before the JS call finishes.
                JS!.InvokeVoidAsync("document.body.classList.add", new[] { "app-black" });
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // This call is awaited, unlike the class addition above; after each render
                // ComponentBase calls OnAfterRender first and then OnAfterRenderAsync.
                await JS!.InvokeVoidAsync("document.body.removeAttribute", new[] { "data-kt-app-reset-transition" });
            }
        }

        /// <summary>
        /// It is declared after the render code but injected before any render, so where it sits in
        /// the class has no effect.
        /// </summary>
        [Inject]
        private IKTTheme? KTTheme { get; set; }
    }
}
