// Stand-in for the Metronic CurrencyDataColumn: an amount with its currency symbol, a link raising OnClick where enabled.
using System.Globalization;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Metronic.Components.Forms;

public class CurrencyDataColumn : DataColumn
{
    public class LinkRenderArgs : RenderArgs;

    [Parameter] public string? CurrencySymbol { get; set; }
    /// <summary>Decimal places (2 when not given).</summary>
    [Parameter] public int? Precision { get; set; }
    /// <summary>The title of the amount when it is a link.</summary>
    [Parameter] public string? CurrencyUrlTooltip { get; set; }
    [Parameter] public EventCallback<LinkRenderArgs> OnClick { get; set; }
    /// <summary>Whether a row's amount is a link (all rows when not given).</summary>
    [Parameter] public Func<RenderArgs, bool>? OnEnableClick { get; set; }
    [Parameter] public TooltipKind? TooltipKind { get; set; }
    /// <summary>Whether a row shows the Tooltip icon (all rows when not given).</summary>
    [Parameter] public Func<RenderArgs, bool>? TooltipVisible { get; set; }

    protected override string Format(object? value)
    {
        if (value is null || value is string { Length: 0 })
            return string.Empty;
        decimal amount;
        try
        {
            amount = value is string s ? decimal.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            return base.Format(value);
        }
        var text = amount.ToString("N" + (Precision ?? 2), CultureInfo.CurrentCulture);
        return string.IsNullOrEmpty(CurrencySymbol) ? text : $"{text} {CurrencySymbol}";
    }

    protected override void RenderValue(RenderTreeBuilder builder, object row)
    {
        var args = ArgsOf(row);
        if (OnClick.HasDelegate && (OnEnableClick?.Invoke(args) ?? true))
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", "#");
            builder.AddAttribute(2, "class", "text-hover-primary");
            builder.AddAttribute(3, "title", CurrencyUrlTooltip);
            AddClick(builder, 4, () => OnClick.InvokeAsync(new LinkRenderArgs { Row = row, Data = args.Data }));
            builder.AddContent(7, args.Data);
            builder.CloseElement();
        }
        else
        {
            builder.AddContent(8, args.Data);
        }
        if (!string.IsNullOrEmpty(Tooltip) && (TooltipVisible?.Invoke(args) ?? true))
        {
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", $"ms-1 {TooltipKind?.GetDescription()}".TrimEnd());
            builder.AddAttribute(11, "title", Tooltip);
            builder.AddAttribute(12, "data-bs-toggle", "tooltip");
            builder.AddMarkupContent(13, "<i class=\"ki-duotone ki-information-5\"></i>");
            builder.CloseElement();
        }
    }
}
