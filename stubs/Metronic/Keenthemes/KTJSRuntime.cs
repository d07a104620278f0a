// Stand-in for Metronic.Keenthemes.Libs.IKTJSRuntime: the JS runtime of the theme, its sync calls through IJSInProcessRuntime.
using Microsoft.JSInterop;

namespace Metronic.Keenthemes.Libs;

public interface IKTJSRuntime
{
    void InvokeVoid(string identifier, params object?[]? args);
    ValueTask InvokeVoidAsync(string identifier, params object?[]? args);
    ValueTask<T> InvokeAsync<T>(string identifier, params object?[]? args);
    ValueTask InvokeVoidAsyncWithToken(string identifier, CancellationToken cancellationToken, params object?[]? args);
}

public class KTJSRuntime(IJSRuntime js) : IKTJSRuntime
{
    public void InvokeVoid(string identifier, params object?[]? args)
    {
        if (js is IJSInProcessRuntime inProcess)
            inProcess.InvokeVoid(identifier, args);
        else
            _ = js.InvokeVoidAsync(identifier, args);
    }

    public ValueTask InvokeVoidAsync(string identifier, params object?[]? args) => js.InvokeVoidAsync(identifier, args);

    public ValueTask<T> InvokeAsync<T>(string identifier, params object?[]? args) => js.InvokeAsync<T>(identifier, args);

    public ValueTask InvokeVoidAsyncWithToken(string identifier, CancellationToken cancellationToken, params object?[]? args) => js.InvokeVoidAsync(identifier, cancellationToken, args);
}
