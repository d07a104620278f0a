// Stand-in for the tab plug-in's state behind Metronic.Components.Containers.Tabs: TabList and TabContent are siblings
// in the markup, so each TabPane finds the TabList that owns its id here, kept per NavigationManager (one per app).
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;

namespace Metronic.Components.Containers.Tabs;

internal sealed class TabState
{
    private static readonly ConditionalWeakTable<NavigationManager, TabState> States = new();
    private readonly Dictionary<string, TabList> _owners = [];

    public static TabState For(NavigationManager navigation) => States.GetValue(navigation, _ => new TabState());

    /// <summary>Raised when a TabList shows another pane.</summary>
    public event Action? Changed;

    public void Own(string paneId, TabList list) => _owners[paneId] = list;

    public void Release(TabList list)
    {
        foreach (var paneId in _owners.Where(o => o.Value == list).Select(o => o.Key).ToList())
            _owners.Remove(paneId);
    }

    public TabList? OwnerOf(string paneId) => _owners.GetValueOrDefault(paneId);

    public void NotifyChanged() => Changed?.Invoke();
}
