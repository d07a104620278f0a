/*
 * Chart widget component that derives a paid-off percentage from its debt data whenever parameters
 * change, and awaits Block once after the first render.
 */
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Metronic.Components;
using Microsoft.JSInterop;
using QuateNor.Shared.Models.Debts;

namespace QuateNor.Client.Widgets.Charts
{
    /// <summary>
    /// Labels & Values
    /// </summary>
    public partial class ChartWidget30 : KTComponent
    {
        [Parameter]
        public ChartWidget30Dto Data { get; set; } = new ChartWidget30Dto();

        [Parameter]
        public TextColor TextColor { get; set; } = TextColor.Gray;

        [Parameter]
        public BackgroundColor ProgressBarColor { get; set; } = BackgroundColor.None;

        private double Percentage { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // A balance at or above the initial amount counts as nothing paid, giving 0.
            if (Data.InitialAmount > 0 && Data.InitialAmount <= Data.Balance) { Percentage = 0; return; }
            if(Data.InitialAmount > 0 && Data.InitialAmount > Data.Balance) 
            {
                // For example, an initial amount of 200 and a balance of 50 give (200 − 50) / 200
                // × 100 = 75.
                Percentage = (double)((Data.InitialAmount - Data.Balance) / Data.InitialAmount) * 100;
                return;

            }
            // Reached when the initial amount is zero or negative, which also avoids dividing by
            // zero.
            Percentage = 0;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                // Only on the first render, so later re-renders never repeat it.
                await Block();
            }
        }
    }
}
