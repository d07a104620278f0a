// Stand-in for the colours ApexCharts took from the theme: a KTColor becomes the theme's CSS variable of that name.
using System.Globalization;
using Metronic.Enums;
using Metronic.Extensions;

namespace Metronic.Components.ApexCharts;

internal static class ChartColors
{
    /// <summary>KTColor.Success → "var(--bs-success, #a1a5b7)" (the enum's CSS class name, as the theme's variables use).</summary>
    public static string Css(KTColor color) => $"var(--bs-{color.GetDescription()}, #a1a5b7)";

    /// <summary>A number for SVG markup, whatever the culture.</summary>
    public static string N(double value) => Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
}
