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
        /// <summary>The confirm button's text; null shows no confirm button.</summary>
        public string? ConfirmText { get; init; } = "OK";
        /// <summary>The cancel button's text; null shows no cancel button.</summary>
        public string? CancelText { get; init; }
        /// <summary>The deny button's text; null shows no deny button.</summary>
        public string? DenyText { get; init; }
        /// <summary>Whether a click on the backdrop closes the alert (as a cancel).</summary>
        public bool CloseOnClickOutside { get; init; }
        internal TaskCompletionSource<SweetAlertResult> Result { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>The user's choice on an alert.</summary>
    public class SweetAlertResult
    {
        public bool IsConfirmed { get; init; }
        /// <summary>The deny button was pressed.</summary>
        public bool IsDenied { get; init; }
        /// <summary>The alert was closed without confirming: cancel, deny or a click outside.</summary>
        public bool IsDismissed => !IsConfirmed;
    }

    public interface ISweetAlertService
    {
        /// <summary>The alerts on screen, oldest first.</summary>
        IReadOnlyList<AlertRequest> Alerts { get; }
        event Action? Changed;
        /// <summary>Closes an alert with the user's choice: true for confirm, false for cancel (or deny, when denied is true).</summary>
        void Close(AlertRequest alert, bool confirmed, bool denied = false);
        Task ShowAlertError(string message, string? title = null);
        Task ShowAlertWarning(string message, string? title = null);
        Task ShowAlertSuccess(string message, string? title = null);
        Task ShowAlertInfo(string message, string? title = null);

        /// <summary>
        /// Asks a question and returns the user's choice. The buttons shown: confirm (confirmButtonText, "OK" by default)
        /// when showConfirmButton, deny (denyButtonText, "No") when showDenyButton, cancel (cancelButtonText, "Cancel")
        /// when showCancelButton; closeOnClickOutside lets a click on the backdrop cancel.
        /// </summary>
        Task<SweetAlertResult> ShowConfirmation(string message, string? title = null, bool closeOnClickOutside = true,
            bool showCancelButton = true, bool showDenyButton = false, string? confirmButtonText = null,
            string? cancelButtonText = null, string? denyButtonText = null, bool showConfirmButton = true);

        /// <summary>
        /// The other form of the question: cancelButtonPressed shows the cancel button, modal keeps a click on the
        /// backdrop from closing it; iconColored only changes the icon's look.
        /// </summary>
        Task<SweetAlertResult> ShowConfirmation(string message, string? title, bool cancelButtonPressed, bool iconColored,
            bool modal, string? confirmButtonText);
    }

    public record Toast(AlertKind Kind, string Message, string? Title = null);

    public interface IToastService
    {
        IReadOnlyList<Toast> Toasts { get; }
        event Action? Changed;
        void Dismiss(Toast toast);
        Task ShowSuccess(string message, string? title = null);
        Task ShowError(string message, string? title = null);
        Task ShowInfo(string message, string? title = null);
        Task ShowWarning(string message, string? title = null);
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

        public Task<SweetAlertResult> Show(AlertRequest alert)
        {
            _alerts.Add(alert);
            Changed?.Invoke();
            return alert.Result.Task;
        }

        public void Close(AlertRequest alert, bool confirmed, bool denied = false)
        {
            _alerts.Remove(alert);
            Changed?.Invoke();
            alert.Result.TrySetResult(new SweetAlertResult { IsConfirmed = confirmed, IsDenied = !confirmed && denied });
        }

        public Task ShowAlertError(string message, string? title = null) => Show(new() { Kind = AlertKind.Error, Message = message, Title = title });
        public Task ShowAlertWarning(string message, string? title = null) => Show(new() { Kind = AlertKind.Warning, Message = message, Title = title });
        public Task ShowAlertSuccess(string message, string? title = null) => Show(new() { Kind = AlertKind.Success, Message = message, Title = title });
        public Task ShowAlertInfo(string message, string? title = null) => Show(new() { Kind = AlertKind.Info, Message = message, Title = title });

        public Task<SweetAlertResult> ShowConfirmation(string message, string? title = null, bool closeOnClickOutside = true,
            bool showCancelButton = true, bool showDenyButton = false, string? confirmButtonText = null,
            string? cancelButtonText = null, string? denyButtonText = null, bool showConfirmButton = true) =>
            Show(new()
            {
                Kind = AlertKind.Question,
                Message = message,
                Title = title,
                ConfirmText = showConfirmButton ? confirmButtonText ?? "OK" : null,
                CancelText = showCancelButton ? cancelButtonText ?? "Cancel" : null,
                DenyText = showDenyButton ? denyButtonText ?? "No" : null,
                CloseOnClickOutside = closeOnClickOutside
            });

        public Task<SweetAlertResult> ShowConfirmation(string message, string? title, bool cancelButtonPressed, bool iconColored,
            bool modal, string? confirmButtonText) =>
            ShowConfirmation(message, title, closeOnClickOutside: !modal, showCancelButton: cancelButtonPressed, confirmButtonText: confirmButtonText);
    }

    public class ToastService : IToastService
    {
        private readonly List<Toast> _toasts = [];
        public IReadOnlyList<Toast> Toasts => _toasts;
        public event Action? Changed;

        private Task Show(AlertKind kind, string message, string? title)
        {
            _toasts.Add(new Toast(kind, message, title));
            Changed?.Invoke();
            return Task.CompletedTask;
        }

        public void Dismiss(Toast toast)
        {
            _toasts.Remove(toast);
            Changed?.Invoke();
        }

        public Task ShowSuccess(string message, string? title = null) => Show(AlertKind.Success, message, title);
        public Task ShowError(string message, string? title = null) => Show(AlertKind.Error, message, title);
        public Task ShowInfo(string message, string? title = null) => Show(AlertKind.Info, message, title);
        public Task ShowWarning(string message, string? title = null) => Show(AlertKind.Warning, message, title);
    }

    public class KTBlockUI : IKTBlockUI
    {
        private readonly HashSet<string> _blocked = [];
        public event Action? Changed;
        public bool IsBlocked(string elementId) => _blocked.Contains(elementId);

        /// <summary>Blocks the element; like the theme's call through JS, it returns to the caller's context only after
        /// what is pending there (a render) has run.</summary>
        public async Task Block(string elementId)
        {
            if (_blocked.Add(elementId)) Changed?.Invoke();
            await Task.Yield();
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

    /// <summary>
    /// Stand-in for Metronic's wizard timer: a countdown (two minutes by default, the payment wizards' OTP window) that
    /// ticks every second once ResetSessionTimer starts it, and stops at zero or on ClearSessionTimer. The ticks are raised
    /// on the synchronization context that started it (the renderer's, when a component starts it), if there is one.
    /// </summary>
    public class WizardTimer : IDisposable
    {
        private readonly System.Threading.Timer _timer;
        private SynchronizationContext? _context;
        private DateTime _end;

        public TimeSpan Length { get; set; } = TimeSpan.FromMinutes(2);

        /// <summary>Raised every second with the time left; the last tick gives TimeSpan.Zero.</summary>
        public event Action<TimeSpan>? OnTimerChanged;

        public WizardTimer() => _timer = new System.Threading.Timer(_ => Tick(), null, Timeout.Infinite, Timeout.Infinite);

        private void Tick()
        {
            var left = _end - DateTime.UtcNow;
            if (left <= TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            if (_context is null)
                OnTimerChanged?.Invoke(left);
            else
                _context.Post(_ => OnTimerChanged?.Invoke(left), null);
        }

        /// <summary>Starts the countdown from its full length.</summary>
        public void ResetSessionTimer()
        {
            _context = SynchronizationContext.Current;
            _end = DateTime.UtcNow + Length;
            _timer.Change(1000, 1000);
            OnTimerChanged?.Invoke(Length);
        }

        /// <summary>Stops the countdown without raising OnTimerChanged.</summary>
        public void ClearSessionTimer() => _timer.Change(Timeout.Infinite, Timeout.Infinite);

        public void Dispose() => _timer.Dispose();
    }
}
