// Stand-in for Metronic.Services.BaseStateService: an app-wide state that tells its listeners when it changed.
using Microsoft.AspNetCore.Components;
using System.Web;

namespace Metronic.Services;

public abstract class BaseStateService(NavigationManager navigation)
{
    protected NavigationManager Navigation { get; } = navigation;

    /// <summary>Raised with the tag of what changed, or null for a change of everything.</summary>
    public event Action<object?>? HasChanged;

    public void InvokeChanges(string? tag) => HasChanged?.Invoke(tag);

    public void NavigateTo(string url, bool forceLoad = false, bool replace = false) => Navigation.NavigateTo(url, forceLoad, replace);

    public string? GetUrlParam(string name) => HttpUtility.ParseQueryString(new Uri(Navigation.Uri).Query)[name];
}
