/*
 * Holds the parameters a parent sets on an activity notification entry: icon options, title,
 * description, link, date and read state, plus a callback for the link.
 */
using Microsoft.AspNetCore.Components;

namespace QuateNor.Client.Widgets.Notifications;

public partial class NotificationActivityItem
{
    [Parameter] public EventCallback OnUrlClick { get; set; }
    [Parameter] public string Icon { get; set; } = string.Empty;
    [Parameter] public string IconColor { get; set; } = string.Empty;
    /// <summary>
    /// An enum with no initializer starts as its zero value when the parent does not set it.
    /// </summary>
    [Parameter] public Metronic.Enums.BackgroundColor SymbolColor { get; set; }
    [Parameter] public bool IsSVGIcon { get; set; } = false;
    [Parameter] public string Title { get; set; } = string.Empty;
    [Parameter] public string Description { get; set; } = string.Empty;
    [Parameter] public string URL { get; set; } = string.Empty;
    /// <summary>
    /// When the parent does not set it, this is DateTimeOffset.MinValue.
    /// </summary>
    [Parameter] public DateTimeOffset NotificationDate { get; set; }
    [Parameter] public bool IsNotificationRead { get; set; } = false;
    [Parameter] public bool IsExternalUrl { get; set; } = false;
}
