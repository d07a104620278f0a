// Part of the stand-in for the Metronic menus: a menu claims the trigger Button rendered just before it, which then opens it.
using Metronic.Components.Forms;

namespace Metronic.Components.Menu;

internal interface IMenuTarget
{
    Task Toggle();
}

/// <summary>
/// The theme's menu script opened the menu element that follows a trigger button. Here a Button with a MenuTrigger (and no
/// menu content of its own) waits while the page renders, and the FilterMenu or SelectModeMenu created next claims it.
/// </summary>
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
