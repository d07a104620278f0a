/*
 * Renders a card coloured by Data.Color. The header shows Data.Amount with two decimals followed
 * by a euro sign, and the body shows Data.DateText beneath it. Style enum arrays are rebuilt on
 * each render, so a new Color takes effect on the next render. After the first render only, the
 * component calls the inherited Block method.
 */
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;
using KTTheme = Metronic.Keenthemes.Libs.IKTTheme;
using Span = Metronic.Components.Typography.Span;

namespace QuateNor.Client.Widgets.Statistics
{
    public class StatisticsWidget5 : KTComponent
    {
        /// <summary>
        /// Defaulting to a new instance lets the card render before any Data parameter arrives,
        /// rather than failing on null.
        /// </summary>
        [Parameter]
        public StatisticsWidget5Dto Data { get; set; } = new StatisticsWidget5Dto();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Card>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "Classes", new Enum[] { Data.Color, (Height)65 });
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddComponentParameter(1, "Classes", new Enum[] { (BorderThickness)1, Padding._1_137 });
                card.AddAttribute(2, "ChildContent", (RenderFragment)BuildHeader);
                card.CloseComponent();

                card.OpenComponent<CardBody>(3);
                card.AddComponentParameter(4, "Classes", new Enum[] { (Display)8, (AlignItems)1, Padding._1_132 });
                card.AddAttribute(5, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<Div>(0);
                    body.AddComponentParameter(1, "Classes", new Enum[] { (FontWeight)1, (TextColor)9 });
                    body.AddAttribute(2, "ChildContent", (RenderFragment)(date => date.AddContent(0, Data.DateText)));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<CardTitle>(0);
            header.AddComponentParameter(1, "Classes", new Enum[] { (Display)8 });
            header.AddAttribute(2, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<Span>(0);
                title.AddComponentParameter(1, "Classes", new Enum[] { (TextColor)9, (FontWeight)0, (FontSize)19, Margin.gray_400_529 });
                // Math.Round defaults to rounding half to even, and only then does N2 format the
                // number with the current culture's separators. For example, 1234.5 becomes
                // 1,234.50 in an en-US culture.
                title.AddAttribute(2, "ChildContent", (RenderFragment)(amount => amount.AddContent(0, Math.Round(Data.Amount, 2).ToString("N2"))));
                title.CloseComponent();

                title.OpenComponent<Span>(3);
                title.AddComponentParameter(4, "Classes", new Enum[] { (FontWeight)0, (FontSize)18, (TextColor)9, (MarginNegative)255 });
                title.AddAttribute(5, "ChildContent", (RenderFragment)(currency => currency.AddMarkupContent(0, " €")));
                title.CloseComponent();
            }));
            header.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                // Block is awaited once, after the first render only, so later re-renders caused
                // by parameter changes don't call it again.
                await Block();
            }
        }
    }
}
