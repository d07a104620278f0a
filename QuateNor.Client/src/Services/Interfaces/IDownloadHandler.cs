/*
 * Contract for downloading a file from a URL, with progress reported by callbacks or a wait
 * dialog.
 */
using Metronic.Components.Modals;

namespace QuateNor.Client.Services.Interfaces;
public interface IDownloadHandler
{
	Task DownloadFile(string reqUrl, Action? onBegin = null, Action<string>? onEnd = null, Action<string>? onError = null, bool open = true);
	Task DownloadFile(string reqUrl, PleaseWaitDialog waitDialog, bool open = true);
}
