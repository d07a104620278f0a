/*
 * Holds the client's per-session tenant, taxpayer and user state and keeps it in step with
 * authentication changes and server push messages. When the authentication provider reports a
 * change, the handler clears the tenant and user fields. For an authenticated user it then refills
 * them from claims, starts HTTP requests whose pending tasks are kept in the Task properties, and
 * connects the hub to the tenant's group. Hub handlers registered in StartSignalREvents patch
 * cached sync log entries, raise paired sync and async events, and call InvokeChanges so listeners
 * can refresh. The public Update methods replace single cached tasks on demand.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using Common.Shared.AccServices.DataTransferObjects.Tenant;
using Common.Shared.AccServices.DataTransferObjects.Taxpayer;
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.Tenant;
using Common.Shared.AccServices.Enums.TaxPayer;
using Metronic.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using QuateNor.Shared.Models.Account;

namespace QuateNor.Client.Services;

/// <summary>
/// Subscribes to the authentication provider in its constructor, so the state follows sign-in and
/// sign-out without components driving it.
/// </summary>
public class TenantStateService : BaseStateService, IAsyncDisposable
{
    private readonly CustomAuthenticationStateProvider _customAuthenticationStateProvider;
    private readonly HttpClient _httpClient;
    private readonly HubConnection _hubConnection;

    public bool IsAuthenticated { get; private set; } = false;
    public Guid AppId { get; private set; } = Guid.Empty;
    public Guid TenantId { get; private set; } = Guid.Empty;
    public Guid TaxpayerId { get; private set; } = Guid.Empty;
    public bool IsActivated { get; private set; } = false;
    public bool IsInitialized { get; private set; } = false;
    public TenantType TenantType { get; private set; }
    public string? Username { get; private set; }
    public DateTime? ExpirationDate { get; private set; } = default;
    public string? Avatar { get; private set; }
    public string? AvatarSmall { get; private set; }
    public string? Nickname { get; private set; }
    public string? TrackId { get; private set; }

    /// <summary>
    /// Each property holds the request task itself, not its result. Every awaiter shares one
    /// request, and a refresh swaps in a new task instead of mutating a value.
    /// </summary>
    public Task<TenantDto> TenantInfo { get; private set; }
    public Task<TaxpayerDto> TaxpayerInfo { get; private set; }
    public Task<List<DataSyncLogDto>> DataSyncLogs { get; private set; }
    public Task<UserSidebarDto> UserSidebarInfo { get; private set; }
    public Task<UserInfoDto> UserInfo { get; private set; }
    public Task<bool> HasEbills { get; private set; }
    public Task<bool> HasIka { get; private set; }
    public Task<bool> HasEpsilonPay { get; private set; }
    public Task<NotificationDto?> HasDashboardNotification { get; private set; }

    public enum SyncEventKind
    {
        Started,
        Updated,
        Completed,
    }

    public enum UploadToStorageKind
    {
        Completed,
        Faulted,
    }

    /// <summary>
    /// Events come in pairs, a plain Action and a Func returning Task; both are raised for every
    /// message, and the returned tasks are not awaited by this class.
    /// </summary>
    public event Action<SyncEventKind, Guid, DataSyncLog>? SyncEvent;
    public event Func<SyncEventKind, Guid, DataSyncLog, Task>? SyncEventAsync;
    public event Action<UploadToStorageKind, Guid, string, string?>? UploadToStorageEvent;
    public event Func<UploadToStorageKind, Guid, string, string?, Task>? UploadToStorageEventAsync;
    public event Action<string?>? SendTaxDocumentsEmailCompletedEvent;
    public event Func<string?, Task>? SendTaxDocumentsEmailCompletedEventAsync;
    public event Action<string?>? SendPayrollDocumentEmailCompletedEvent;
    public event Func<string?, Task>? SendPayrollDocumentEmailCompletedEventAsync;
    public event Action<NotificationDto>? SendNotificationEvent;
    public event Func<NotificationDto, Task>? SendNotificationEventAsync;

    public TenantStateService(NavigationManager navigationManager
                            , CustomAuthenticationStateProvider customAuthenticationStateProvider
                            , HttpClient httpClient
                            , HubConnection hubConnection) : base(navigationManager)
    {
        _customAuthenticationStateProvider = customAuthenticationStateProvider;
        _customAuthenticationStateProvider.AuthenticationStateChanged += _customAuthenticationStateProvider_AuthenticationStateChanged;
        _httpClient = httpClient;
        _hubConnection = hubConnection;

        // Starts with already completed tasks holding empty objects or false, so components can
        // await these properties before any sign-in.
        TenantInfo = Task.FromResult(new TenantDto());
        TaxpayerInfo = Task.FromResult(new TaxpayerDto());

        DataSyncLogs = Task.FromResult(new List<DataSyncLogDto>());

        UserSidebarInfo = Task.FromResult(new UserSidebarDto());
        UserInfo = Task.FromResult(new UserInfoDto());

        HasEbills = Task.FromResult(false);
        HasIka = Task.FromResult(false);
        HasEpsilonPay = Task.FromResult(false);
        HasDashboardNotification = Task.FromResult<NotificationDto?>(new NotificationDto());
    }

    private async void _customAuthenticationStateProvider_AuthenticationStateChanged(Task<AuthenticationState> task)
    {
        var state = await task.ConfigureAwait(false);

        // Ensure we dispose SignalR correctly
        if(TenantId != Guid.Empty && _hubConnection.State == HubConnectionState.Connected)
        {
            await StopSignalREvents();
        }

        // Reset tenant-specific info -> NB: These info are initialized the first time from user authentication
        AppId = Guid.Empty;
        TenantId = Guid.Empty;
        TaxpayerId = Guid.Empty;
        IsActivated = false;
        IsInitialized= false;

        TenantInfo = Task.FromResult(new TenantDto());
        TaxpayerInfo = Task.FromResult(new TaxpayerDto());

        DataSyncLogs = Task.FromResult(new List<DataSyncLogDto>());

        UserSidebarInfo = Task.FromResult(new UserSidebarDto());
        UserInfo = Task.FromResult(new UserInfoDto());

        // Reset user-specific info
        IsAuthenticated = false;
        Username = null;
        ExpirationDate = default;
        Avatar = null;
        AvatarSmall = null;
        Nickname = null;

        if (state?.User != null && state.User.Identity != null && state.User.Identity.IsAuthenticated)
        {
            IsAuthenticated = true;

            TrackId = state.User.Claims.GetGoogleAnalyticsTrackId();
            AppId = state.User.Claims.GetAppGuidId();
            TenantId = state.User.Claims.GetTenantGuidId();
            TaxpayerId = state.User.Claims.GetTaxpayerGuidId();
            IsActivated = state.User.Claims.GetTaxpayerActivated();
            IsInitialized= state.User.Claims.GetTaxpayerInitialized();

            Username = state.User.Claims.GetUsername();
            // A claim value matching neither case keeps the current TenantType, which is the enum
            // default when no earlier sign-in set it.
            TenantType = state.User.Claims.GetTenantType() switch
            {
                "Sonic.Business" => TenantType.Business,
                "Sonic.Accountant" => TenantType.Accountant,
                _ => TenantType,
            };

            ExpirationDate = state.User.Claims.GetExpirationDate();

            // Requests are started but not awaited here; the properties hold the pending tasks,
            // and consumers await them when they render.
            TenantInfo = _httpClient.GetModel<TenantDto>("/session/tenantInfo");
            TaxpayerInfo = _httpClient.GetModel<TaxpayerDto>("/session/taxpayerInfo");

            DataSyncLogs = _httpClient.GetModel<List<DataSyncLogDto>>("account/DataSyncLog");

            UserSidebarInfo = _httpClient.GetModel<UserSidebarDto>("account/UserSiderBar");
            UserInfo = _httpClient.GetModel<UserInfoDto>("account/UserInfo");

            HasEbills = _httpClient.GetModel<bool>("ebills/HasEbills");
            HasIka = _httpClient.GetModel<bool>("payroll/HasIka");
            HasEpsilonPay = _httpClient.GetModel<bool>("account/HasEpsilonPay");
            HasDashboardNotification = _httpClient.GetModel<NotificationDto>("account/HasDashboardNotification");

            Avatar = state.User.Claims.GetAvatar();
            AvatarSmall = state.User.Claims.GetAvatarSmall();
            Nickname = state.User.Claims.GetNickname();

            // Connects and joins the group of the TenantId read above, so it must follow the claim
            // reads.
            if (_hubConnection.State == HubConnectionState.Disconnected)
            {
                await StartSignalREvents();
            }

            // Automatic sync is requested only when the taxpayer is both activated and
            // initialized; the post is not awaited.
            if (IsActivated && IsInitialized)
            {
                _httpClient.PostAsync("Synchronization/sync-auto", null);
            }

        }

        // Runs on both the signed-in and signed-out paths, so listeners refresh after either.
        InvokeChanges(null);
    }

    public async ValueTask DisposeAsync()
    {
        // Only the hub connection is released here; the provider subscription made in the
        // constructor is left as is.
        GC.SuppressFinalize(this);
        await _hubConnection.DisposeAsync();
    }


    // Private methods
    private async Task StartSignalREvents()
    {
        // Events are raised only in the continuation, after the cached log entry has been patched,
        // so handlers see the updated log.
        _hubConnection.On<Guid, DataSyncLog>("SyncStarted", (syncId, job) =>
        {
            UpdateDataSyncLogs(job).ContinueWith(t =>
            {
                SyncEvent?.Invoke(SyncEventKind.Started, syncId, job);
                SyncEventAsync?.Invoke(SyncEventKind.Started, syncId, job);

                InvokeChanges(null);
            });
        });

        _hubConnection.On<Guid, DataSyncLog>("SyncUpdated", (syncId, job) =>
        {
            UpdateDataSyncLogs(job).ContinueWith(t =>
            {
                SyncEvent?.Invoke(SyncEventKind.Updated, syncId, job);
                SyncEventAsync?.Invoke(SyncEventKind.Updated, syncId, job);

                InvokeChanges(null);
            });
        });

        // A successful ledger sync refreshes user info, and that call's own InvokeChanges takes
        // the place of the plain notification. Every other completion notifies with null.
        _hubConnection.On<Guid, DataSyncLog>("SyncCompleted", (syncId, job) =>
        {
            try
            {
                UpdateDataSyncLogs(job).ContinueWith(t =>
                {
                    SyncEvent?.Invoke(SyncEventKind.Completed, syncId, job);
                    SyncEventAsync?.Invoke(SyncEventKind.Completed, syncId, job);

                    if (job.SyncType == SyncType.SonicLedgers && job.IsCompletedSuccesfully)
                    {
                        UpdateUserInfo();
                    }
                    else
                    {
                        InvokeChanges(null);
                    }
                });
            }
            finally
            {
                // NB: When inital data sync is ready (on user sign-up)
                if (job.SyncType == SyncType.Initial && job.IsCompletedSuccesfully)
                {
                    // NB: Update user security context claims
                    _httpClient.PostAsync("session/TaxpayerInfoInitiated", null).ContinueWith(t =>
                    {
                        // NB: We will navigate to the dashboard
                        Navigation.NavigateTo("/", true);
                    });

                    InvokeChanges(null);
                }
            }
        });

        // Both upload messages pass the document id, a string that is the URL on success or the
        // error text on failure, and an optional third string, to the same event pair with a kind
        // flag.
        _hubConnection.On<Guid, string, string?>("UploadToStorageCompletedSuccesfully", (docId, url, ticketId) =>
        {
            UploadToStorageEvent?.Invoke(UploadToStorageKind.Completed, docId, url, ticketId);
            UploadToStorageEventAsync?.Invoke(UploadToStorageKind.Completed, docId, url, ticketId);
        });

        _hubConnection.On<Guid, string, string?>("UploadToStorageCompletedFaulty", (docId, error, ticketId) =>
        {
            UploadToStorageEvent?.Invoke(UploadToStorageKind.Faulted, docId, error, ticketId);
            UploadToStorageEventAsync?.Invoke(UploadToStorageKind.Faulted, docId, error, ticketId);
        });

        _hubConnection.On<string?>("SendTaxDocumentsEmailCompleted", (error) =>
        {
            SendTaxDocumentsEmailCompletedEvent?.Invoke(error);
            SendTaxDocumentsEmailCompletedEventAsync?.Invoke(error);
        });

        _hubConnection.On<string?>("SendPayrollDocumentEmailCompleted", (error) =>
        {
            SendPayrollDocumentEmailCompletedEvent?.Invoke(error);
            SendPayrollDocumentEmailCompletedEventAsync?.Invoke(error);
        });

        _hubConnection.On<NotificationDto>("SendNotification", (notification) =>
        {
            SendNotificationEvent?.Invoke(notification);
            SendNotificationEventAsync?.Invoke(notification);
        });

        // The group can only be joined once the connection is open, so StartAsync must complete
        // first.
        await _hubConnection.StartAsync();
        await _hubConnection.InvokeAsync("JoinTenantGroup", TenantId);
    }

    private async Task StopSignalREvents()
    {
        // Leaves the tenant group while still connected, then removes every handler name
        // registered in StartSignalREvents before stopping.
        await _hubConnection.InvokeAsync("LeaveTenantGroup", TenantId);

        _hubConnection.Remove("SyncStarted");
        _hubConnection.Remove("SyncUpdated");
        _hubConnection.Remove("SyncCompleted");
        _hubConnection.Remove("UploadToStorageCompletedSuccesfully");
        _hubConnection.Remove("UploadToStorageCompletedFaulty");
        _hubConnection.Remove("SendTaxDocumentsEmailCompleted");
        _hubConnection.Remove("SendPayrollDocumentEmailCompleted");
        _hubConnection.Remove("SendNotification");

        await _hubConnection.StopAsync();
    }

    /// <summary>
    /// Awaits the cached log and sidebar tasks, which may still be loading, and patches the
    /// matching entry in place. The first entry with the same SyncType wins; if none matches,
    /// nothing is added.
    /// </summary>
    private async Task UpdateDataSyncLogs(DataSyncLog syncLog)
    {
        // NB: Init data
        var table = await DataSyncLogs;
        var info = await UserSidebarInfo;

        // NB: Locate table record
        DataSyncLogDto? log = table.FirstOrDefault(t => t.SyncType == syncLog.SyncType);
        if (log is not null)
        {
            // An incoming null ActionLogger keeps the old value, and a missing end date falls back
            // to the current local time.
            log.ActionLogger = syncLog.ActionLogger ?? log.ActionLogger;
            log.EndDate = syncLog.EndDate.HasValue ? syncLog.EndDate.Value : DateTimeOffset.Now;
            log.IsCompleted = syncLog.IsCompleted;
            log.IsFaulted = syncLog.IsFaulted;
            log.IsCompletedSuccesfully = syncLog.IsCompletedSuccesfully;
            // Records the sidebar name as the user, or an empty string when the sidebar is null or
            // has no name.
            log.Username = info?.Name ?? string.Empty;
        }
    }

    /// <summary>
    /// Does nothing when signed out; otherwise it swaps in fresh request tasks and passes a tag to
    /// InvokeChanges so listeners can tell which data changed.
    /// </summary>
    public void UpdateUserInfo()
    {
        if(IsAuthenticated)
        {
            UserSidebarInfo = _httpClient.GetModel<UserSidebarDto>("account/UserSiderBar");
            UserInfo = _httpClient.GetModel<UserInfoDto>("account/UserInfo");

            InvokeChanges("UserInfoUpdated");
        }
    }

    /// <summary>
    /// Refreshes tenant and taxpayer info together under one notification tag.
    /// </summary>
    public void UpdateTenantInfo()
    {
        if (IsAuthenticated)
        {
            TenantInfo = _httpClient.GetModel<TenantDto>("/session/tenantInfo");
            TaxpayerInfo = _httpClient.GetModel<TaxpayerDto>("/session/taxpayerInfo");
            InvokeChanges("TenantInfoUpdated");
        }
    }

    /// <summary>
    /// Uses a leading slash in its path, unlike the sign-in handler's request for the same flag.
    /// </summary>
    public void UpdateEbillsStatus()
    {
        if (IsAuthenticated)
        {
            HasEbills = _httpClient.GetModel<bool>("/ebills/hasEbills");
            InvokeChanges("TenantEbillsUpdated");
        }
    }

    /// <summary>
    /// Same pattern for the payroll flag, with its own tag.
    /// </summary>
    public void UpdatePayrollsStatus()
    {
        if (IsAuthenticated)
        {
            HasIka = _httpClient.GetModel<bool>("/payroll/hasIka");
            InvokeChanges("TenantIkaStatusUpdated");
        }
    }

    /// <summary>
    /// Same pattern for the EpsilonPay flag.
    /// </summary>
    public void UpdateEpsilonPayStatus()
    {
        if (IsAuthenticated)
        {
            HasEpsilonPay = _httpClient.GetModel<bool>("/account/HasEpsilonPay");
            InvokeChanges("TenantEpsilonPayUpdated");
        }
    }

    /// <summary>
    /// Replaces the cached notification task; the result may be null, matching the property's
    /// nullable type.
    /// </summary>
    public void UpdateDashboardNotificationStatus()
    {
        if (IsAuthenticated)
        {
            HasDashboardNotification = _httpClient.GetModel<NotificationDto>("/account/HasDashboardNotification");
            InvokeChanges("TenantDashboardNotificationUpdated");
        }
    }

    /// <summary>
    /// Reconnects and rejoins the tenant group only when signed in and disconnected. It registers
    /// no handlers and relies on those already attached to the connection.
    /// </summary>
    public async Task OnPageInitialized()
    {
        if (IsAuthenticated && _hubConnection.State == HubConnectionState.Disconnected)
        {
            await _hubConnection.StartAsync();
            await _hubConnection.InvokeAsync("JoinTenantGroup", TenantId);
        }
    }
}
