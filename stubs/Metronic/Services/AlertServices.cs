// Stand-in for the alert, toast, block-UI and timer services of Metronic.Services: each keeps its own state, and a
// host component in MasterInit renders it (no theme JS plug-ins).
using Metronic.Enums;

namespace Metronic.Services.Interfaces
{
    public enum AlertKind { Success, Info, Warning, Error, Question }

    public class AlertRequest
    {
        public AlertKind Kind { get; init; }
        public string? Title { get; init; }
        public string Message { get; init; } = string.Empty;
        public string ConfirmText { get; init; } = "OK";
        public string? CancelText { get; init; }
        internal TaskCompletionSource<bool> Result { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public interface ISweetAlertService
    {
        /// <summary>The alerts on screen, oldest first.</summary>
        IReadOnlyList<AlertRequest> Alerts { get; }
        event Action? Changed;
        /// <summary>Closes an alert with the user's choice: true for confirm, false for cancel.</summary>
        void Close(AlertRequest alert, bool confirmed);
        Task ShowAlertError(string message, string? title = null);
        Task ShowAlertWarning(string message, string? title = null);
        Task ShowAlertSuccess(string message, string? title = null);
        Task ShowAlertInfo(string message, string? title = null);
    }

    public record Toast(AlertKind Kind, string Message);

    public interface IToastService
    {
        IReadOnlyList<Toast> Toasts { get; }
        event Action? Changed;
        void Dismiss(Toast toast);
        Task ShowSuccess(string message);
        Task ShowError(string message);
        Task ShowInfo(string message);
        Task ShowWarning(string message);
    }

    public interface ITimerService
    {
        /// <summary>Raised every second with the time left.</summary>
        event Action<TimeSpan>? OnTimerChanged;
        /// <summary>Starts the countdown again from its full length.</summary>
        void Reset();
    }
}

namespace Metronic.Keenthemes.Libs
{
    public interface IKTBlockUI
    {
        event Action? Changed;
        bool IsBlocked(string elementId);
        Task Block(string elementId);
        Task Release(string elementId);
    }
}

namespace Metronic.Services
{
    using Metronic.Keenthemes.Libs;
    using Metronic.Services.Interfaces;

    public class SweetAlertService : ISweetAlertService
    {
        private readonly List<AlertRequest> _alerts = [];
        public IReadOnlyList<AlertRequest> Alerts => _alerts;
        public event Action? Changed;

        public Task<bool> Show(AlertRequest alert)
        {
            _alerts.Add(alert);
            Changed?.Invoke();
            return alert.Result.Task;
        }

        public void Close(AlertRequest alert, bool confirmed)
        {
            _alerts.Remove(alert);
            Changed?.Invoke();
            alert.Result.TrySetResult(confirmed);
        }

        public Task ShowAlertError(string message, string? title = null) => Show(new() { Kind = AlertKind.Error, Message = message, Title = title });
        public Task ShowAlertWarning(string message, string? title = null) => Show(new() { Kind = AlertKind.Warning, Message = message, Title = title });
        public Task ShowAlertSuccess(string message, string? title = null) => Show(new() { Kind = AlertKind.Success, Message = message, Title = title });
        public Task ShowAlertInfo(string message, string? title = null) => Show(new() { Kind = AlertKind.Info, Message = message, Title = title });
    }

    public class ToastService : IToastService
    {
        private readonly List<Toast> _toasts = [];
        public IReadOnlyList<Toast> Toasts => _toasts;
        public event Action? Changed;

        private Task Show(AlertKind kind, string message)
        {
            _toasts.Add(new Toast(kind, message));
            Changed?.Invoke();
            return Task.CompletedTask;
        }

        public void Dismiss(Toast toast)
        {
            _toasts.Remove(toast);
            Changed?.Invoke();
        }

        public Task ShowSuccess(string message) => Show(AlertKind.Success, message);
        public Task ShowError(string message) => Show(AlertKind.Error, message);
        public Task ShowInfo(string message) => Show(AlertKind.Info, message);
        public Task ShowWarning(string message) => Show(AlertKind.Warning, message);
    }

    public class KTBlockUI : IKTBlockUI
    {
        private readonly HashSet<string> _blocked = [];
        public event Action? Changed;
        public bool IsBlocked(string elementId) => _blocked.Contains(elementId);

        public Task Block(string elementId)
        {
            if (_blocked.Add(elementId)) Changed?.Invoke();
            return Task.CompletedTask;
        }

        public Task Release(string elementId)
        {
            if (_blocked.Remove(elementId)) Changed?.Invoke();
            return Task.CompletedTask;
        }
    }

    /// <summary>A countdown of the session's length that ticks every second.</summary>
    public class TimerService : ITimerService, IDisposable
    {
        public TimeSpan Length { get; set; } = TimeSpan.FromMinutes(30);
        private readonly System.Threading.Timer _timer;
        private DateTime _end;

        public event Action<TimeSpan>? OnTimerChanged;

        public TimerService()
        {
            _end = DateTime.UtcNow + Length;
            _timer = new System.Threading.Timer(_ => Tick(), null, 1000, 1000);
        }

        private void Tick()
        {
            var left = _end - DateTime.UtcNow;
            if (left < TimeSpan.Zero) left = TimeSpan.Zero;
            OnTimerChanged?.Invoke(left);
            if (left == TimeSpan.Zero) _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Reset()
        {
            _end = DateTime.UtcNow + Length;
            _timer.Change(1000, 1000);
            OnTimerChanged?.Invoke(Length);
        }

        public void Dispose() => _timer.Dispose();
    }
}
