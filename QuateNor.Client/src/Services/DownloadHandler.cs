/*
 * Starts a file download by fetching a ticket string from a request URL. An empty ticket ends the
 * download at once. Any other text that is not a GUID is opened as a URL in a new tab. A GUID
 * means the file is still being prepared, and the outcome arrives later through
 * TenantStateService's UploadToStorageEventAsync event. One overload reports progress through
 * optional callbacks, and the other drives a PleaseWaitDialog. In both, the event handler
 * unsubscribes itself after the first event whose ticket matches.
 */
using Common.Libs.Extensions;
using Common.Localization;
using Metronic.Components.Modals;
using Metronic.Keenthemes.Libs;
using Metronic.Services.Interfaces;
using QuateNor.Client.Services.Interfaces;

namespace QuateNor.Client.Services;

public class DownloadHandler : IDownloadHandler
{
    private readonly TenantStateService _tenantStateService;
    private readonly HttpClient _httpClient;
    private readonly IKTJSRuntime _js;
    private readonly ISweetAlertService _alertService;

    public DownloadHandler(
        TenantStateService tenantStateService,
        HttpClient httpClient,
        IKTJSRuntime js,
        ISweetAlertService alertService)
    {
        _tenantStateService = tenantStateService;
        _httpClient = httpClient;
        _js = js;
        _alertService = alertService;
    }

    /// <summary>
    /// onBegin runs before the request. onEnd receives the ticket. onError receives either a base
    /// exception message or the event's result text. In the GUID case this returns as soon as the
    /// handler is subscribed, not when the file is ready.
    /// </summary>
    public async Task DownloadFile(
        string reqUrl, 
        Action? onBegin = null, 
        Action<string>? onEnd = null, 
        Action<string>? onError = null,
        bool open = true)
    {
        onBegin?.Invoke();

        try
        {
            string ticket = await _httpClient.GetStringAsync(reqUrl);

            // An empty response still counts as finished: onEnd gets the empty string and nothing
            // is opened.
            if (string.IsNullOrEmpty(ticket))
            {
                onEnd?.Invoke(ticket);
                return;
            }

            if (!ticket.IsGuid())
            {
                if (open)
                {
                    await _js.InvokeVoidAsync("window.open", ticket, "_blank", "noreferrer", "noopener");
                }
                
                if (onEnd is not null)
                {
                    onEnd(ticket);
                }
            }
            else
            {
                // This local function captures ticket, so events for other tickets are ignored and
                // leave it subscribed.
                async Task OnEvent(TenantStateService.UploadToStorageKind kind, Guid docId, string result, string ticketId)
                {
                    if (ticket != ticketId)
                        return;
                 
                    try
                    {
                        if (kind is TenantStateService.UploadToStorageKind.Completed)
                        {
                            if (open)
                            {
                                await _js.InvokeVoidAsync("window.open", result, "_blank", "noreferrer", "noopener");
                            }
                            
                            onEnd?.Invoke(ticket);
                        }
                        else if (kind is TenantStateService.UploadToStorageKind.Faulted)
                        {
                            onError?.Invoke(result);
                        }
                    }
                    finally
                    {
                        // Unsubscribing in finally means any matching event detaches the handler,
                        // even a kind other than Completed or Faulted, which gets no callback, or
                        // a failed window.open.
                        _tenantStateService.UploadToStorageEventAsync -= OnEvent;
                    }
                }

                // The handler runs later, outside this try, so its exceptions never reach the
                // catch below.
                _tenantStateService.UploadToStorageEventAsync += OnEvent;
            }
        }
        catch (Exception ex)
        {
            onError?.Invoke(ex.GetBaseException().Message);
        }

        return;
    }

    /// <summary>
    /// The request is sent only when the dialog raises OnShownEvent. The method then waits until
    /// that handler has finished its first stage.
    /// </summary>
    public async Task DownloadFile(string reqUrl, PleaseWaitDialog waitDialog, bool open = true)
    {
        // The token is used only as a signal from OnShown back to the waiting caller.
        var cts = new CancellationTokenSource();

        // It is async void so it can be an event handler. Its own try/catch must therefore handle
        // every error, because nothing awaits it.
        async void OnShown()
        {
            try
            {
                string ticket = await _httpClient.GetStringAsync(reqUrl);

                if (string.IsNullOrEmpty(ticket))
                {
                    await waitDialog.Hide();
                    return;
                }

                if (!ticket.IsGuid())
                {
                    if (open)
                    {
                        await _js.InvokeVoidAsync("window.open", ticket, "_blank", "noreferrer", "noopener");
                    }

                    await waitDialog.Hide();
                }
                else
                {
                    async Task OnEvent(TenantStateService.UploadToStorageKind kind, Guid docId, string result, string ticketId)
                    {
                        if (ticket != ticketId)
                            return;

                        try
                        {
                            if (kind is TenantStateService.UploadToStorageKind.Completed)
                            {
                                if (open)
                                {
                                    await _js.InvokeVoidAsync("window.open", result, "_blank", "noreferrer", "noopener");
                                }
                            }
                            else if (kind is TenantStateService.UploadToStorageKind.Faulted)
                            {
                                await _alertService.ShowAlertError(result, GlobalResources.sError);
                            }
                        }
                        finally
                        {
                            // Hiding in finally closes the dialog whatever the event kind or
                            // outcome.
                            await waitDialog.Hide();
                            _tenantStateService.UploadToStorageEventAsync -= OnEvent;
                        }
                    }

                    _tenantStateService.UploadToStorageEventAsync += OnEvent;
                }
            }
            catch (Exception ex)
            {
                await waitDialog.Hide();
                await _alertService.ShowAlertError(ex.GetBaseException().Message, GlobalResources.sError);
            }
            finally
            {
                // Cancelling releases the caller. In the GUID case this happens once the handler
                // is subscribed, while the dialog stays open until the event arrives.
                cts.Cancel();
                waitDialog.OnShownEvent -= OnShown;
            }
        }

        // The handler is attached before Show so the shown event cannot be missed.
        waitDialog.OnShownEvent += OnShown;

        await waitDialog.Show();

        try
        {
            // A delay of -1 waits indefinitely until cancelled. If OnShownEvent never fires, this
            // method never returns.
            await Task.Delay(-1, cts.Token);
        }
        catch (TaskCanceledException)
        {
            return;
        }

        return;
    }
}
