/*
 * Holds the parameters for an update notification entry and maps its severity to display values.
 * The one method turns a NotificationSeverity into a background class, a label from the shared
 * resources and a Font Awesome icon class.
 */
using Common.Shared.AccServices.Enums.Notification;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;

namespace QuateNor.Client.Widgets.Notifications;

public partial class NotificationUpdateItem
{
    [Parameter] public EventCallback OnUrlClick { get; set; }
    [Parameter] public string Title { get; set; } = string.Empty;
    [Parameter] public string Description { get; set; } = string.Empty;
    [Parameter] public string URL { get; set; } = string.Empty;
    [Parameter] public NotificationSeverity Severity { get; set; }
    [Parameter] public DateTimeOffset NotificationDate { get; set; }
    [Parameter] public bool IsNotificationRead { get; set; } = false;
    [Parameter] public bool IsExternalUrl { get; set; } = false;

    /// <summary>
    /// Returns the tuple (background CSS class, label, icon class). For example, BugFix gives
    /// ("bg-warning", LocalResources.sBugFix, "fa-solid fa-bug"). Any other value falls to the
    /// default arm, which gives "badge badge-light" with an empty label and an empty icon class.
    /// </summary>
    private (string, string, string) CreateSymbolFromSeverityStatus(NotificationSeverity severity)
    {
        return severity switch
        {
            NotificationSeverity.NewFunction => ("bg-success", QuateNor.Shared.Resources.LocalResources.sNewFeature, "fa-solid fa-layer-group"),
            NotificationSeverity.Improvement => ("bg-primary", QuateNor.Shared.Resources.LocalResources.sImprovement, "fas fa-level-up-alt"),
            NotificationSeverity.BugFix => ("bg-warning", QuateNor.Shared.Resources.LocalResources.sBugFix, "fa-solid fa-bug"),
            _ => ("badge badge-light", string.Empty, string.Empty),
        };
    }
}
