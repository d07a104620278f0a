// Part of the stand-in for the Metronic menus: a Button with a MenuTrigger opens the menu that follows it (a
// FilterMenu or SelectModeMenu), which the theme's menu script found in the page. Here the menu claims the trigger
// button created just before it while the page renders.
using Metronic.Components.Forms;

namespace Metronic.Components.Menu;

internal interface IMenuTarget
{
    Task Toggle();
}

internal static class MenuTriggers
{
    [ThreadStatic] private static Button? _pending;

    /// <summary>A trigger button waits for the menu that follows it.</summary>
    public static void Offer(Button button) => _pending = button;

    /// <summary>The menu takes the waiting trigger button, if any.</summary>
    public static Button? Claim()
    {
        var button = _pending;
        _pending = null;
        return button;
    }
}

/// <summary>An input of a FilterMenu: its filter key, its selection as a filter value, and its reset.</summary>
internal interface IFilterInput
{
    string? FilterKeyName { get; }
    object? FilterValue();
    void ResetToDefault();
}
