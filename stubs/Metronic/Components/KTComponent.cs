// Stand-in for the Metronic component base: the classes, id, style and content every component takes.
using Metronic.Extensions;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;

namespace Metronic.Components;

/// <summary>The base of the components. Child content is taken by KTContentComponent, so that a component of the project
/// can declare its own ChildContent (e.g. a RenderFragment&lt;TItem&gt;), as on the real base.</summary>
public abstract class KTComponent : ComponentBase
{
    [Parameter] public Enum[]? Classes { get; set; }
    [Parameter] public string? ExtraClasses { get; set; }
    [Parameter] public string? Id { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public string? Tooltip { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }

    [Inject] protected IKTJSRuntime JS { get; set; } = default!;
    [Inject] protected IKTBlockUI BlockUI { get; set; } = default!;

    /// <summary>Blocks the element with the component's Id (a Card with that Id shows the overlay).</summary>
    public Task Block() => Id is null ? Task.CompletedTask : BlockUI.Block(Id);

    /// <summary>Releases the block of Block.</summary>
    public Task Unblock() => Id is null ? Task.CompletedTask : BlockUI.Release(Id);

    /// <summary>Shows a component that opens on demand (a dialog, a wizard); the base has nothing to show.</summary>
    public virtual Task Show() => Task.CompletedTask;

    /// <summary>Moves the keyboard focus to the component's element (by its Id).</summary>
    public async Task Focus()
    {
        if (Id is not null)
            await JS.InvokeVoidAsync("KTUtil.focus", Id, true);
    }

    /// <summary>Takes the keyboard focus away from the component's element.</summary>
    public async Task Blur()
    {
        if (Id is not null)
            await JS.InvokeVoidAsync("KTUtil.focus", Id, false);
    }

    /// <summary>Focus (true) or Blur (false).</summary>
    public Task SetFocus(bool focus) => focus ? Focus() : Blur();

    /// <summary>The component's own classes first, then its Classes and ExtraClasses.</summary>
    protected string Css(params string?[] own) => string.Join(' ', new[] { string.Join(' ', own.Where(c => !string.IsNullOrWhiteSpace(c))), Classes.ToCss(ExtraClasses) }.Where(c => c.Length > 0));
}

/// <summary>A component that takes child content.</summary>
public abstract class KTContentComponent : KTComponent
{
    [Parameter] public RenderFragment? ChildContent { get; set; }
}
