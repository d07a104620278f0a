// Stand-in for what the backend's database and the outside services (offices, suppliers, the payment service) hold:
// the shape of the data file. One flat list per kind of record, linked by ids, so later areas add lists beside these.
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.AccServices.Enums.Tenant;
using Common.Shared.Scrapers.Enums;
using QuateNor.Shared.Models.Account;

namespace QuateNor.Server.Store;

public class StoreData
{
    public List<Tenant> Tenants { get; set; } = [];
    public List<Taxpayer> Taxpayers { get; set; } = [];
    /// <summary>One row per taxpayer and SyncType: the last run of that sync. The loader adds the rows the file lacks.</summary>
    public List<DataSyncLog> DataSyncLogs { get; set; } = [];
    /// <summary>Activity, Update and DashboardNotification items, per taxpayer.</summary>
    public List<Notification> Notifications { get; set; } = [];
    /// <summary>Credentials of the e-services (Ika, ...) a sync reads with.</summary>
    public List<ServiceCredential> Credentials { get; set; } = [];
    public List<EpsilonPayCredential> EpsilonPayCredentials { get; set; } = [];
    /// <summary>The supplier contracts the e-bills come from.</summary>
    public List<SupplierContract> SupplierContracts { get; set; } = [];

    public Taxpayer Taxpayer(Guid id) => Taxpayers.First(t => t.Id == id);

    public Tenant TenantOf(Taxpayer taxpayer) => Tenants.First(t => t.Id == taxpayer.TenantId);

    /// <summary>The taxpayer's row for this SyncType, added (never run) when missing.</summary>
    public DataSyncLog SyncLog(Guid taxpayerId, SyncType type)
    {
        var row = DataSyncLogs.FirstOrDefault(l => l.TaxpayerId == taxpayerId && l.SyncType == type);
        if (row is null)
        {
            // Never run: nothing is pending, and no end date, so the client shows "never".
            row = new DataSyncLog { Id = Guid.NewGuid(), TaxpayerId = taxpayerId, SyncType = type, IsCompleted = true };
            DataSyncLogs.Add(row);
        }
        return row;
    }
}

public class Tenant
{
    public Guid Id { get; set; }
    /// <summary>The id of the subscribed app (the App Guid claim).</summary>
    public Guid AppId { get; set; }
    public string Title { get; set; } = "";
    public string TIN { get; set; } = "";
    public TenantType TenantType { get; set; }
}

public class Taxpayer
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string TIN { get; set; } = "";
    /// <summary>Shown in the sidebar and as the user of the sync log rows.</summary>
    public string Name { get; set; } = "";
    /// <summary>The sign-in name, an e-mail address.</summary>
    public string Username { get; set; } = "";
    public bool Activated { get; set; }
    public bool Initialized { get; set; }
    public DateTime? ExpirationDate { get; set; }
    /// <summary>The web analytics id, or null for none.</summary>
    public string? TrackId { get; set; }
    public string? Nickname { get; set; }
    public string? Avatar { get; set; }
    public string? AvatarSmall { get; set; }
    /// <summary>Sidebar title, e.g. the role in the business.</summary>
    public string Title { get; set; } = "";
    public string SubscriptionName { get; set; } = "";
    public UserInfoDto UserInfo { get; set; } = new();
}

public class Notification
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public NotificationKind Kind { get; set; }
    public NotificationType Type { get; set; }
    public NotificationSeverity Severity { get; set; }
    public string Title { get; set; } = "";
    public string Descr { get; set; } = "";
    public string URL { get; set; } = "";
    public DateTimeOffset CreatedDate { get; set; }
    public bool IsRead { get; set; }
}

public class ServiceCredential
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public EServiceType Source { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

public class EpsilonPayCredential
{
    public Guid TaxpayerId { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

public class SupplierContract
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public ContractType Category { get; set; }
    public string SupplyNumber { get; set; } = "";
    public string ClientName { get; set; } = "";
}
