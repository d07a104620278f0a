// Stand-in for the Metronic ActionMenuDataColumn: a menu button on each row whose actions raise OnClick with the row.
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Metronic.Components.Forms;

public class ActionMenuDataColumn : DataColumn
{
    public class ActionMenu
    {
        /// <summary>The name OnClick receives.</summary>
        public string Action { get; set; } = string.Empty;
        public string? Text { get; set; }
        public TextColor? Color { get; set; }
        /// <summary>Whether a row lists the action (all rows when not given).</summary>
        public Func<RenderArgs, bool>? ShouldRender { get; set; }
        /// <summary>Whether the action is enabled on a row (all rows when not given); a disabled action still raises OnClick, with Enabled false.</summary>
        public Func<RenderArgs, bool>? ItemEnabled { get; set; }
    }

    public class ActionMenuRenderArgs : RenderArgs
    {
        public ActionMenu MenuItem { get; init; } = new();
        public bool Enabled { get; init; } = true;
    }

    private object? _openRow;

    public ActionMenuDataColumn()
    {
        Orderable = false;
        Searchable = false;
    }

    [Parameter] public ActionMenu[]? Actions { get; set; }
    [Parameter] public EventCallback<ActionMenuRenderArgs> OnClick { get; set; }

    protected override void RenderValue(RenderTreeBuilder builder, object row)
    {
        var args = ArgsOf(row);
        var actions = (Actions ?? []).Where(a => a.ShouldRender?.Invoke(args) ?? true).ToList();
        if (actions.Count == 0)
            return;
        var open = ReferenceEquals(_openRow, row);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "position-relative d-inline-block");
        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "class", "btn btn-sm btn-icon btn-light btn-active-light-primary");
        builder.AddAttribute(5, "aria-label", "Actions");
        AddClick(builder, 6, () =>
        {
            _openRow = open ? null : row;
            return Task.CompletedTask;
        });
        builder.AddMarkupContent(9, "<i class=\"ki-duotone ki-dots-horizontal fs-2\"></i>&#8943;");
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", open ? "menu menu-sub menu-sub-dropdown show" : "menu menu-sub menu-sub-dropdown");
        builder.AddAttribute(12, "style", open ? "right:0" : "display:none");
        foreach (var action in actions)
        {
            var enabled = action.ItemEnabled?.Invoke(args) ?? true;
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "menu-item px-3");
            builder.OpenElement(15, "a");
            builder.AddAttribute(16, "href", "#");
            builder.AddAttribute(17, "class", string.Join(' ', new[] { "menu-link", "px-3", action.Color?.GetDescription(), enabled ? null : "disabled text-muted" }.Where(c => !string.IsNullOrEmpty(c))));
            builder.AddAttribute(18, "data-action", action.Action);
            AddClick(builder, 19, () =>
            {
                _openRow = null;
                return OnClick.InvokeAsync(new ActionMenuRenderArgs { Row = row, Data = args.Data, MenuItem = action, Enabled = enabled });
            });
            builder.AddContent(22, action.Text);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
