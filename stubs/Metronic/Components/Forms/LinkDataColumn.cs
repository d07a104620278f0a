// Stand-in for the Metronic LinkDataColumn: a field shown as a link to a URL made of the row's fields, or raising OnClick.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Metronic.Components.Forms;

public class LinkDataColumn : DataColumn
{
    public class LinkRenderArgs : RenderArgs;

    [Inject] private NavigationManager Navigation { get; set; } = default!;

    /// <summary>The page the link opens.</summary>
    [Parameter] public string? UrlLink { get; set; }
    /// <summary>Query parameters taken from the row: parameter name → field name.</summary>
    [Parameter] public Dictionary<string, string>? UrlFieldParams { get; set; }
    /// <summary>Query parameters with fixed values.</summary>
    [Parameter] public Dictionary<string, string>? UrlStaticParams { get; set; }
    /// <summary>The link's text of a row (the field's text when not given).</summary>
    [Parameter] public Func<RenderArgs, string>? OnGetText { get; set; }
    [Parameter] public EventCallback<LinkRenderArgs> OnClick { get; set; }

    /// <summary>UrlLink with the row's field parameters (enums by number) and the static ones.</summary>
    internal string? UrlOf(object row)
    {
        if (string.IsNullOrEmpty(UrlLink))
            return null;
        var query = (UrlFieldParams ?? []).Select(p => (p.Key, Value: DataValues.Key(DataValues.Get(row, p.Value))))
            .Concat((UrlStaticParams ?? []).Select(p => (p.Key, p.Value)))
            .Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value ?? string.Empty)}")
            .ToList();
        return query.Count == 0 ? UrlLink : $"{UrlLink}{(UrlLink.Contains('?') ? '&' : '?')}{string.Join('&', query)}";
    }

    protected override void RenderValue(RenderTreeBuilder builder, object row)
    {
        var args = ArgsOf(row);
        var text = OnGetText?.Invoke(args) ?? args.Data;
        var url = UrlOf(row);
        if (!OnClick.HasDelegate && url is null)
        {
            builder.AddContent(0, text);
            return;
        }
        builder.OpenElement(1, "a");
        builder.AddAttribute(2, "href", url ?? "#");
        builder.AddAttribute(3, "class", "text-gray-800 text-hover-primary");
        AddClick(builder, 4, () => OnClick.HasDelegate
            ? OnClick.InvokeAsync(new LinkRenderArgs { Row = row, Data = args.Data })
            : Navigate(url!));
        builder.AddContent(7, text);
        builder.CloseElement();
    }

    private Task Navigate(string url)
    {
        Navigation.NavigateTo(url);
        return Task.CompletedTask;
    }
}
