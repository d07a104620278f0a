/*
 * Renders an authentication shell as a two-column flex layout. The left column centers the routed
 * Body in a box capped at 550px wide. The right column is a plain div that shows a themed
 * background image only from the lg breakpoint up. The Layout attribute nests it inside
 * MasterInit. After the first render it adds app-black and the background classes to the body,
 * then removes the reset-transition and page-loading attributes in that order, awaiting each call.
 */
using System;
using System.Threading.Tasks;
using Metronic;
using Metronic.Components.Containers;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace QuateNor.Client.Layout
{
    [Layout(typeof(MasterInit))]
    public class AuthLayout : LayoutComponentBase
    {
        [Inject]
        private IKTJSRuntime? JS { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The sequence numbers are constant literals in source order, which keeps Blazor's
            // render diff stable across re-renders.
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
                    row.AddComponentParameter(8, "Classes", new Enum[] { Display.Flex, FlexDirection.Column, FlexDirection.ColumnFluid, FlexAlign.Center, Width.WLg50, Padding.P10 });
                    row.AddAttribute(9, "ChildContent", (RenderFragment)(main =>
                    {
                        main.OpenComponent<Div>(10);
                        main.AddComponentParameter(11, "Classes", new Enum[] { Display.Flex, JustifyContent.Center, FlexDirection.ColumnFluid, FlexDirection.Column, Width.W100, WidthMax.Mw550px });
                        main.AddAttribute(12, "ChildContent", (RenderFragment)(center =>
                        {
                            center.OpenComponent<Div>(13);
                            center.AddComponentParameter(14, "Classes", new Enum[] { Padding.Py20 });
                            center.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                            {
                                content.AddContent(16, Body);
                            }));
                            center.CloseComponent();
                        }));
                        main.CloseComponent();
                    }));
                    row.CloseComponent();

                    // This is a raw div with literal class names instead of the Div component;
                    // d-none with d-lg-flex keeps the image panel off small screens.
                    row.OpenElement(17, "div");
                    row.AddAttribute(18, "class", "d-none d-lg-flex flex-lg-row-fluid w-50 bgi-size-cover bgi-position-y-center bgi-position-x-start bgi-no-repeat");
                    // This uses the same GetAssetPath lookup on every render; KTTheme must be
                    // injected, because the null-forgiving operator skips the null check.
                    row.AddAttribute(19, "style", "background-image: url(" + KTTheme!.GetAssetPath("media/auth/bg11.png") + ")");
                    row.CloseElement();
                }));
                root.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // The string array binds as the params argument array, so classList.add receives
                // the four class names as separate arguments; the call is not awaited.
                JS!.InvokeVoidAsync("document.body.classList.add", new[] { "app-black", "bgi-size-cover", "bgi-position-center", "bgi-no-repeat" });
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The removals run one after another, so page-loading is removed only after the
                // reset-transition removal has completed.
                await JS!.InvokeVoidAsync("document.body.removeAttribute", new[] { "data-kt-app-reset-transition" });
                await JS!.InvokeVoidAsync("document.body.removeAttribute", new[] { "data-kt-app-page-loading" });
            }
        }

        [Inject]
        private IKTTheme? KTTheme { get; set; }
    }
}
