// Stand-in for the language switch of Metronic: the chosen culture is kept in the browser's storage under
// "ApplicationCulture" and the app starts again, reading it at its start.
using Common.Libs.Consts;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;

namespace Metronic.Layout;

public class LanguageChooser(IKTJSRuntime js, NavigationManager navigation)
{
    public async Task Choose(Language language)
    {
        await js.InvokeVoidAsync("localStorage.setItem", "ApplicationCulture", language.Culture.Name);
        navigation.NavigateTo(navigation.Uri, forceLoad: true);
    }
}
