// Stand-in for the Common.Shared.AccServices data transfer objects of tenants, taxpayers and notifications.
using Common.Shared.AccServices.Enums.Notification;
using Common.Shared.AccServices.Enums.Tenant;

namespace Common.Shared.AccServices.DataTransferObjects.Tenant
{
    public class TenantDto
    {
        public Guid Id { get; set; }
        public string? Title { get; set; }
        public string? TIN { get; set; }
        public TenantType TenantType { get; set; }
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Taxpayer
{
    public class TaxpayerDto
    {
        public Guid Id { get; set; }
        public string? TIN { get; set; }
        public bool IsInitialSyncCompleted { get; set; }
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Notification
{
    public class NotificationDto
    {
        public Guid Id { get; set; }
        public NotificationKind Kind { get; set; }
        public NotificationType Type { get; set; }
        public NotificationSeverity Severity { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Descr { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public DateTimeOffset CreatedDate { get; set; }
        public bool IsRead { get; set; }
    }
}
