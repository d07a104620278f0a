// Stand-in for the language switch of Metronic: the chosen culture is kept in the browser's storage under
// "ApplicationCulture" and the app starts again, reading it at its start.
using Common.Libs.Consts;
using Metronic.Keenthemes.Libs;

namespace Metronic.Layout;

public class LanguageChooser(IKTJSRuntime js)
{
    public async Task Choose(Language language)
    {
        await js.InvokeVoidAsync("localStorage.setItem", "ApplicationCulture", language.Culture.Name);
        // A reload, not a navigation to the same URL: with a #fragment that would only scroll.
        await js.InvokeVoidAsync("location.reload");
    }
}
