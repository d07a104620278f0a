/*
 * Renders a card with a title, a percentage with a caption, a thin progress bar and, optionally, a
 * row showing a current and a maximum value. All content comes from parameters, and the component
 * keeps no other state, so each render reflects only the latest values from the parent. Colors are
 * set separately for the card background, the title, the percentage text and the bar, with
 * defaults Danger, Gray800, Gray600 and Warning. The number shown as text is rounded, while the
 * bar receives the unrounded value.
 */
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace QuateNor.Client.Widgets.Cards
{
    public class ProgressBarWidget : KTComponent
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Metronic.Components.Containers.Card>(0);
            __builder.AddComponentParameter(1, "Id", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Id));
            // The card's background color comes from the BackgroundColor parameter.
            __builder.AddComponentParameter(2, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { BackgroundColor, CardStretch.Flush, Margin.Bottom10, CardStretch.Flush, Margin.Bottom10 }));
            // The Card holds one CardBody, which holds the title div, the percentage row, the
            // progress bar and the optional value row, in that order; each nested RenderFragment
            // lambda gets its own builder for its level.
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Metronic.Components.Containers.CardBody>(4);
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(6);
                    __builder3.AddComponentParameter(7, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { CardProperties.Title, FontWeight.Bolder, FontSize.Desktop13px, Margin.Bottom2, Display.Block }));
                    // TitleColor reaches the div as the string returned by GetDescription, passed
                    // as ExtraClasses next to the fixed enum Classes.
                    __builder3.AddComponentParameter(8, "ExtraClasses", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(TitleColor.GetDescription()));
                    __builder3.AddAttribute(9, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(10, Title);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(11, "\r\n\r\n\t\t");
                    __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(12);
                    __builder3.AddComponentParameter(13, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Padding.StartTop }));
                    __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(15);
                        __builder4.AddComponentParameter(16, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FontSize.Desktop15px, FontWeight.Bolder, Margin.End5 }));
                        // PercentageColor is passed here as its GetDescription string in
                        // ExtraClasses, whereas the value row below puts the enum itself into
                        // Classes.
                        __builder4.AddComponentParameter(17, "ExtraClasses", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(PercentageColor.GetDescription()));
                        __builder4.AddAttribute(18, "ChildContent", (RenderFragment)((__builder5) => {
                            // Math.Round on a decimal with two places rounds half to even: 12.345
                            // shows as "12.34 %", 12.355 as "12.36 %", and 50 as "50 %".
                            __builder5.AddContent(19, Math.Round(Percentage, 2));
                            __builder5.AddContent(20, " %");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(21, "\r\n\t\t\t");
                        __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(22);
                        __builder4.AddComponentParameter(23, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FontWeight.Bold, TextColor.Muted, FontSize.Desktop11px }));
                        __builder4.AddAttribute(24, "ChildContent", (RenderFragment)((__builder5) => {
                            // PercentageText is a caption supplied by the parent and is not
                            // computed from Percentage.
                            __builder5.AddContent(25, PercentageText);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(26, "\r\n\r\n\t\t");
                    __builder3.OpenComponent<global::Metronic.Components.Forms.ProgressBar>(27);
                    __builder3.AddComponentParameter(28, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Margin.Bottom0, Height.Static3pixel }));
                    // The bar gets Percentage converted to double without rounding, so 12.345
                    // drives the bar while the text shows 12.34. Nothing here clamps the value to
                    // 0–100, so out-of-range values reach ProgressBar unchanged.
                    __builder3.AddComponentParameter(29, "Percentage", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Double>(Convert.ToDouble(Percentage)));
                    __builder3.AddComponentParameter(30, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.BackgroundColor>(ProgressBarColor));
                    __builder3.CloseComponent();
                    // The value row appears only when both strings are non-empty; if either is
                    // null or empty, neither value is shown. For example, CurrentValue "3" with
                    // MaxValue "10" renders "3" on the left and "10" on the right.
                    if (!string.IsNullOrEmpty(CurrentValue) && !string.IsNullOrEmpty(MaxValue))
                    {
                        __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(31);
                        __builder3.AddComponentParameter(32, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Display.Flex, AlignItems.Center, JustifyContent.Between, Padding.Top2 }));
                        __builder3.AddAttribute(33, "ChildContent", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(34);
                            // Here PercentageColor goes into the Classes enum array itself, not
                            // through GetDescription and ExtraClasses as in the percentage span.
                            __builder4.AddComponentParameter(35, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FontSize.Desktop12px, FontWeight.Bold, PercentageColor }));
                            __builder4.AddAttribute(36, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(37, CurrentValue);
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(38, "\r\n\t\t\t\t");
                            __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(39);
                            __builder4.AddComponentParameter(40, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FontSize.Desktop12px, FontWeight.Bold, PercentageColor }));
                            __builder4.AddAttribute(41, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(42, MaxValue);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Title, PercentageText, CurrentValue and MaxValue are declared non-null with null!, but
        /// nothing enforces it; if one is left unset, its content is null.
        /// </summary>
        [Parameter]
        public string Title { get; set; } = null!;
        [Parameter]
        public decimal Percentage { get; set; }
        [Parameter]
        public string PercentageText { get; set; } = null!;
        [Parameter]
        public string CurrentValue { get; set; } = null!;
        [Parameter]
        public string MaxValue { get; set; } = null!;
        /// <summary>
        /// These defaults apply when the parent omits the parameter: a Danger card background and a
        /// Warning bar.
        /// </summary>
        [Parameter]
        public BackgroundColor BackgroundColor { get; set; } = BackgroundColor.Danger;
        [Parameter]
        public TextColor TitleColor { get; set; } = TextColor.Gray800;
        [Parameter]
        public TextColor PercentageColor { get; set; } = TextColor.Gray600;
        [Parameter]
        public BackgroundColor ProgressBarColor { get; set; } = BackgroundColor.Warning;
    }
}
