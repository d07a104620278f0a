// Stand-in for the Metronic DataColumn: a Datatable column showing a field of each row as text, OnRender markup or a badge.
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Metronic.Components.Forms;

public class DataColumn : KTComponent, IDisposable
{
    public class RenderArgs
    {
        /// <summary>The row (the table's item).</summary>
        public object? Row { get; init; }

        /// <summary>The row's value for the column as text ("" when it has none).</summary>
        public string Data { get; init; } = string.Empty;
    }

    public enum ColumnSignificance
    {
        High,
        Primary,
        Second,
        Low,
        Inferior,
        Optional,
        high,
        normal
    }

    [CascadingParameter] internal IDatatable? Table { get; set; }

    [Parameter] public string? Title { get; set; }
    /// <summary>The field shown: a property name or path of the row.</summary>
    [Parameter] public string? Data { get; set; }
    [Parameter] public string? ClassName { get; set; }
    /// <summary>The column's width in percent.</summary>
    [Parameter] public int? Width { get; set; }
    [Parameter] public ColumnSignificance? Significance { get; set; }
    [Parameter] public bool Orderable { get; set; } = true;
    [Parameter] public bool Searchable { get; set; } = true;
    /// <summary>Order by the values of these columns (their indexes) instead of this column's.</summary>
    [Parameter] public string[]? OrderData { get; set; }
    /// <summary>The column's initial search, sent as a filter under the field's name.</summary>
    [Parameter] public SearchOptions? Search { get; set; }
    /// <summary>The cell's markup.</summary>
    [Parameter] public Func<RenderArgs, string>? OnRender { get; set; }
    /// <summary>Shows the value as a badge of this colour.</summary>
    [Parameter] public BadgeColor? BadgeColor { get; set; }
    /// <summary>The badge colour of a row: (default colour, text, row) → colour.</summary>
    [Parameter] public Func<BadgeColor, string, object, BadgeColor>? OnDynamicBadgeColor { get; set; }
    /// <summary>The badge text of a row: (text, row) → text.</summary>
    [Parameter] public Func<string, object, string>? OnDynamicBadgeText { get; set; }

    protected override void OnInitialized() => Table?.AddColumn(this);

    public void Dispose() => Table?.RemoveColumn(this);

    /// <summary>The row's raw value for the column.</summary>
    internal object? ValueOf(object row) => DataValues.Get(row, Data);

    /// <summary>The row's value as the column shows it.</summary>
    internal string TextOf(object row) => Format(ValueOf(row));

    /// <summary>Turns a value into the column's text.</summary>
    protected virtual string Format(object? value) => DataValues.Text(value);

    protected RenderArgs ArgsOf(object row) => new() { Row = row, Data = TextOf(row) };

    /// <summary>The cell of a row: OnRender's markup if given, else the column's own rendering.</summary>
    internal RenderFragment Cell(object row) => builder =>
    {
        if (OnRender is not null)
            builder.AddMarkupContent(0, OnRender(ArgsOf(row)));
        else
            RenderValue(builder, row);
    };

    protected virtual void RenderValue(RenderTreeBuilder builder, object row)
    {
        var text = TextOf(row);
        if (BadgeColor is null && OnDynamicBadgeColor is null && OnDynamicBadgeText is null)
        {
            builder.AddContent(0, text);
            return;
        }
        var color = BadgeColor ?? Enums.BadgeColor.Light;
        if (OnDynamicBadgeColor is not null)
            color = OnDynamicBadgeColor(color, text, row);
        builder.OpenElement(1, "span");
        builder.AddAttribute(2, "class", $"badge {color.GetDescription()}");
        builder.AddContent(3, OnDynamicBadgeText?.Invoke(text, row) ?? text);
        builder.CloseElement();
    }

    /// <summary>An element's onclick handler that runs on the table (so the table draws again) and stops there.</summary>
    protected void AddClick(RenderTreeBuilder builder, int sequence, Func<Task> handler)
    {
        builder.AddAttribute(sequence, "onclick", EventCallback.Factory.Create(Table ?? (object)this, handler));
        builder.AddEventStopPropagationAttribute(sequence + 1, "onclick", true);
        builder.AddEventPreventDefaultAttribute(sequence + 2, "onclick", true);
    }
}
