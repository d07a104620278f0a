// Stand-in for the Metronic component base: the classes, id, style and content every component takes.
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;

namespace Metronic.Components;

public abstract class KTComponent : ComponentBase
{
    [Parameter] public Enum[]? Classes { get; set; }
    [Parameter] public string? ExtraClasses { get; set; }
    [Parameter] public string? Id { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public string? Tooltip { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }

    /// <summary>Shows a component that opens on demand (a dialog, a wizard); the base has nothing to show.</summary>
    public virtual Task Show() => Task.CompletedTask;

    /// <summary>The component's own classes first, then its Classes and ExtraClasses.</summary>
    protected string Css(params string?[] own) => string.Join(' ', new[] { string.Join(' ', own.Where(c => !string.IsNullOrWhiteSpace(c))), Classes.ToCss(ExtraClasses) }.Where(c => c.Length > 0));
}
