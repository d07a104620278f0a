/*
 * Renders a full-page system-error screen at /500: a style block setting light and dark background
 * images, a heading, a message, two theme-specific illustrations and a button linking to the site
 * root. All background and image paths are resolved through the injected theme service, so KTTheme
 * must be set by injection before BuildRenderTree runs. The whole tree is written in one pass,
 * with each Open call matched by a Close before the next sibling starts.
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


namespace QuateNor.Client.Pages.Error;

/// <summary>
/// Navigating to /500 selects this component; no values are read from the URL.
/// </summary>
[Route("/500")]
public class Error : ComponentBase
{
    /// <summary>
    /// The framework injects this, and BuildRenderTree dereferences it on every render to resolve
    /// asset paths.
    /// </summary>
    [Inject] private IKTTheme KTTheme { get; set; }

    /// <summary>
    /// Sequence numbers 0 through 39 are fixed per source position so the renderer can match frames
    /// between renders; reusing or reordering them would make diffs pair the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The style element holds two rules, a plain body rule and one under [data-theme="dark"];
        // sequences 1 to 5 alternate literal CSS fragments with resolved asset paths to form one
        // stylesheet text.
        __builder.OpenElement(0, "style");
        __builder.AddMarkupContent(1, "\r\n    body {\r\n        background-image: url(");
        __builder.AddContent(2, KTTheme.GetAssetPath("media/auth/bg7.jpg"));
        __builder.AddMarkupContent(3, ");\r\n    }\r\n\r\n    [data-theme=\"dark\"] body {\r\n        background-image: url(");
        __builder.AddContent(4, KTTheme.GetAssetPath("media/auth/bg7-dark.jpg"));
        __builder.AddMarkupContent(5, ");\r\n    }\r\n");
        __builder.CloseElement();
        __builder.AddMarkupContent(6, "\r\n\r\n\r\n\r\n");
        __builder.OpenComponent<H1>(7);
        // Classes mixes values from several enum types, hence the System.Enum[] element type;
        // TypeCheck only pins the argument's static type and passes the array through.
        __builder.AddComponentParameter(8, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Metronic.Enums.FontWeight.Bold,
            TextColor.Gray800,
            Margin.B12,
            FontSize.Size26
        }));
        // Child content is a RenderFragment delegate that writes into its own builder; its
        // sequence numbers continue the outer numbering (10 here) rather than restarting at zero.
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(10, "\r\n    System Error\r\n");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n \r\n\r\n\r\n");
        __builder.OpenComponent<Div>(12);
        __builder.AddComponentParameter(13, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Metronic.Enums.FontWeight.SemiBold,
            FontSize.Size11,
            TextColor.Gray700,
            Margin.B14
        }));
        __builder.AddAttribute(14, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(15, "\r\n    Something went wrong! Please try again later.\r\n");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(16, "\r\n \r\n\r\n\r\n");
        __builder.OpenComponent<Div>(17);
        __builder.AddComponentParameter(18, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Margin.B16
        }));
        __builder.AddAttribute(19, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // Both images are always rendered; which one shows is left to the theme-light-show and
            // theme-dark-show classes passed as ExtraClasses.
            __builder2.OpenComponent<Img>(20);
            __builder2.AddComponentParameter(21, "Src", RuntimeHelpers.TypeCheck<string>(KTTheme.GetAssetPath("media/auth/500-error.png")));
            __builder2.AddComponentParameter(22, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
            {
                WidthMax.MH75px,
                WidthMax.MW100px
            }));
            __builder2.AddComponentParameter(23, "ExtraClasses", "theme-light-show");
            __builder2.AddComponentParameter(24, "Alt", "");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(25, "\r\n    ");
            __builder2.OpenComponent<Img>(26);
            __builder2.AddComponentParameter(27, "Src", RuntimeHelpers.TypeCheck<string>(KTTheme.GetAssetPath("media/auth/500-error-dark.png")));
            __builder2.AddComponentParameter(28, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
            {
                WidthMax.MH75px,
                WidthMax.MW100px
            }));
            __builder2.AddComponentParameter(29, "ExtraClasses", "theme-dark-show");
            __builder2.AddComponentParameter(30, "Alt", "");
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(31, "\r\n\r\n\r\n\r\n");
        __builder.OpenComponent<Div>(32);
        __builder.AddComponentParameter(33, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
        {
            Margin.B8
        }));
        __builder.AddAttribute(34, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // Links to the site root "/" and gets its solid, normal-size, primary button look from
            // the enum classes.
            __builder2.OpenComponent<UrlLink>(35);
            __builder2.AddComponentParameter(36, "HRef", "/");
            __builder2.AddComponentParameter(37, "Classes", RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[]
            {
                ButtonProperties.Solid,
                ButtonSize.Normal,
                ButtonColor.Primary
            }));
            __builder2.AddAttribute(38, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddContent(39, "Return Home");
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
