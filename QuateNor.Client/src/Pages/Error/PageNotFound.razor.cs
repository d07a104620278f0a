/*
 * Renders the not-found page at /not-found: a style block setting the page background, a heading
 * and description from LocalResources, two theme-specific 404 illustrations and a localized button
 * linking to the site root. Unlike the system-error page, its background and image paths are fixed
 * strings rather than resolved through the theme service, and its dark rule targets
 * [data-bs-theme="dark"]. The text is read from LocalResources on each render, so the wording
 * follows whatever those resources return.
 */
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Shared.Resources;


namespace QuateNor.Client.Pages.Error;

/// <summary>
/// Navigating to /not-found selects this component; nothing in it sets an HTTP status code.
/// </summary>
[Route("/not-found")]
public class PageNotFound : ComponentBase
{
    [Inject] private IKTTheme KTTheme { get; set; }


    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The whole style block and its trailing whitespace go out as one raw markup frame at
        // sequence 0, so its contents are not encoded; both body rules name the same image, so the
        // background is identical in light and dark themes.
        __builder.AddMarkupContent(0, "<style>\r\n    body {\r\n        background-image: url(/media/logos/app-loader-bg.png);\r\n    }\r\n\r\n    [data-bs-theme=\"dark\"] body {\r\n        background-image: url(/media/logos/app-loader-bg.png);\r\n    }\r\n</style>\r\n\r\n\r\n\r\n");

        __builder.OpenComponent<H1>(1);
        __builder.AddComponentParameter(2, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Metronic.Enums.FontWeight.Bold,
            TextColor.Gray800,
            Margin.B12,
            FontSize.SizeOneandHalf
        }));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // AddContent writes the resource string as text, so any markup in it is encoded rather
            // than interpreted.
            __builder2.AddContent(4, LocalResources.s404PageTitle);
        }));
        __builder.CloseComponent();

        __builder.AddMarkupContent(5, "\r\n \r\n\r\n\r\n");

        __builder.OpenComponent<Div>(6);
        __builder.AddComponentParameter(7, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Metronic.Enums.FontWeight.SemiBold,
            FontSize.Size11,
            TextColor.Gray700,
            Margin.B14
        }));
        __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddContent(9, LocalResources.s404PageDescr);
        }));
        __builder.CloseComponent();

        __builder.AddMarkupContent(10, "\r\n \r\n\r\n\r\n");

        __builder.OpenComponent<Div>(11);
        __builder.AddComponentParameter(12, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Margin.B20
        }));

        __builder.AddAttribute(13, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // Two images are emitted side by side, the light one at sequences 14 to 18 and the
            // dark one at 20 to 24, separated by whitespace markup at 19; which one is visible
            // rests on the ExtraClasses values.
            __builder2.OpenComponent<Img>(14);
            __builder2.AddComponentParameter(15, "Src", "/media/misc/pageNotFound/light-theme/404-pageNotFound.png");
            __builder2.AddComponentParameter(16, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
            {
            WidthMax.MH75px,
            HeightMax.MH100px
            }));
            __builder2.AddComponentParameter(17, "ExtraClasses", "theme-light-show");
            __builder2.AddComponentParameter(18, "Alt", "pageNotFound");
            __builder2.CloseComponent();

            __builder2.AddMarkupContent(19, "\r\n    ");

            __builder2.OpenComponent<Img>(20);
            __builder2.AddComponentParameter(21, "Src", "/media/misc/pageNotFound/dark-theme/404-pageNotFound.png");
            __builder2.AddComponentParameter(22, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
            {
            WidthMax.MH75px,
            HeightMax.MH100px
            }));
            __builder2.AddComponentParameter(23, "ExtraClasses", "theme-dark-show");
            __builder2.AddComponentParameter(24, "Alt", "pageNotFound");
            __builder2.CloseComponent();
        }));

        __builder.CloseComponent();

        __builder.AddMarkupContent(25, "\r\n\r\n\r\n\r\n");

        __builder.OpenComponent<Div>(26);
        __builder.AddComponentParameter(27, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
        Margin.B8
        }));
        // The button nests two fragments deep: this Div's ChildContent holds the UrlLink, whose
        // own ChildContent writes the localized label at sequence 33, the last number used.
        __builder.AddAttribute(28, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<UrlLink>(29);
                __builder2.AddComponentParameter(30, "HRef", "/");
                __builder2.AddComponentParameter(31, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
                {
                ButtonProperties.Solid,
                ButtonSize.Normal,
                ButtonColor.Primary
                }));

                __builder2.AddAttribute(32, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(33, LocalResources.s404PageButton);
                }));
                __builder2.CloseComponent();

            }));

        __builder.CloseComponent();
    }
}
