/*
 * Parameters for a notice: title and description text plus a callback the parent passes in.
 */
using Microsoft.AspNetCore.Components;

namespace QuateNor.Client.Widgets.Notifications;
public partial class NotificationNotice
{
    [Parameter] public EventCallback OnNotificationNoticeClose { get; set; }
    [Parameter] public string Title { get; set; } = "";
    [Parameter] public string Description { get; set; } = "";
}
