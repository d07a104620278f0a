using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using Common.Shared.AccServices.Enums.Notification;
using Metronic.Components.Menu;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using QuateNor.Client.Components;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Notifications
{
	public partial class NotificationMenu : ApplicationComponent, IDisposable
	{
		private List<NotificationDto> _notificationActivityList = new List<NotificationDto>();
		private List<NotificationDto> _notificationUpdateList = new List<NotificationDto>();
		private Metronic.Components.Containers.VerticalScroller _verticalScrollActivity;
		private Metronic.Components.Containers.VerticalScroller _verticalScrollUpdate;
		private NotificationKind _notificationKind;
		private bool _isNotificationActivityRead;
		private bool _isNotificationUpdateRead;

		[Parameter]
		public EventCallback OnNotificationSend { get; set; }
		private HeaderMenu HeaderMenu { get; set; }
		private bool ShowNewMessagesAlert { get; set; } 

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();

            TenantState.SendNotificationEventAsync += NotificationSentEvent;

            TenantState.HasChanged += async (obj) =>
            {
                if (TenantState.IsAuthenticated)
                {
                    // This string-tagged state change marks the Update list as read, and only for
                    // an authenticated tenant.
                    if (obj?.ToString() == "TenantDashboardNotificationUpdated")
                    {
						await MarkAsReadNotificationUpdateList();
                    }
                }
            };

         
            // preload notifications (notification count must always be shown)
			await GetNotificationActivityList();
            await GetNotificationUpdateList();

            // The badge shows when either list holds an unread item, so the count is visible
            // before the menu is ever opened.
            ShowNewMessagesAlert = _notificationActivityList.Any(x => !x.IsRead) || _notificationUpdateList.Any(x => !x.IsRead);

            if (ShowNewMessagesAlert)
            {
                await InvokeAsync(StateHasChanged);
            }
		}

		/// <summary>
		/// Returns the icon, whether it is an SVG theme icon (true) or font classes (false), the
		/// icon colour, and the symbol background. Unknown types get an empty icon on a light
		/// background.
		/// </summary>
		private (string, bool, string, BackgroundColor) GetIconFromNotificationType(NotificationType type)
		{
			switch (type)
			{
				case NotificationType.Reminder:
					return ("com013", true, "text-gray-900", BackgroundColor.primary);
				case NotificationType.KnowledgebaseArticleCreated:
					return ("fs-4 fa-solid fa-book", false, "text-success", BackgroundColor.success);
				case NotificationType.InvoiceDue:
					return ("fin009", true, "text-warning", BackgroundColor.warning);
				case NotificationType.InvoiceCreated:
					return ("fs-4 fa-solid fa-file-invoice-dollar text-primary", false, "text-info", BackgroundColor.info);
				case NotificationType.Personal:
					return ("com014", true, "text-primary", BackgroundColor.light_primary);
				case NotificationType.PersonalTicket:
					return ("fs-4 fa-solid fa-message opacity-50", false, "text-gray-900", BackgroundColor.light);
				case NotificationType.DatabaseQuery:
					return ("fs-4 fa-solid fa-database", false, "text-danger", BackgroundColor.danger);
				default:
					return ("", false, "", BackgroundColor.light);
			}
		}

		private async Task GetNotificationActivityList()
		{
			try
			{
				var response = await Http.GetModel<List<NotificationDto>>("account/NotificationActivity");

				// A null response leaves the current list unchanged rather than emptying it.
				if (response != null)
				{
					_notificationActivityList.Clear();
					_notificationActivityList.AddRange(response.ToList());
				}
			}
			catch (Exception)
			{
				await Alert.ShowAlertError(LocalResources.sSthWentWrong);
			}
		}

        private async Task GetNotificationUpdateList()
		{
            try
            {
                var response = await Http.GetModel<List<NotificationDto>>("account/NotificationUpdate");

                if (response != null)
                {
                    _notificationUpdateList.Clear();
                    _notificationUpdateList.AddRange(response.ToList());
                }
            }
            catch (Exception)
            {
                await Alert.ShowAlertError(LocalResources.sSthWentWrong);
            }
        }

		private async Task MarkAsReadNotificationActivityList()
		{
			try
			{
				// Remembers the last tab used, so opening and closing the menu act on that tab's
				// list.
				_notificationKind = NotificationKind.Activity;

				// Only the first open after a reset sends the mark-read request. Later opens
				// re-fetch the list instead so the IsRead flags come from the server.
				// NotificationSentEvent clears this flag whenever a new activity arrives.
				if (!_isNotificationActivityRead)
				{
					await Http.PutResponse("account/MarkNotificationsAsRead", NotificationKind.Activity);
					_isNotificationActivityRead = true;

					await _verticalScrollActivity.ScrollToTop();

				}
				else
				{
					if (_isNotificationActivityRead)
					{
						await GetNotificationActivityList();
					}
				}
			}
			catch (Exception)
			{
				await Alert.ShowAlertError(LocalResources.sSthWentWrong);
			}
			finally
			{
                // This runs in finally, so the badge is cleared even when the request fails.
                ShowNewMessagesAlert = false;
                await InvokeAsync(StateHasChanged);
            }
		}

		private async Task MarkAsReadNotificationUpdateList()
		{
			try
			{
				_notificationKind = NotificationKind.Update;

				// Same rule as the activity tab: mark read once per new arrival, otherwise reload
				// so the shown read state matches the server.
				if (!_isNotificationUpdateRead)
				{
					await Http.PutResponse("account/MarkNotificationsAsRead", NotificationKind.Update);
					_isNotificationUpdateRead = true;

					// scroll to the top
					await _verticalScrollUpdate.ScrollToTop();
				}
				else
				{
					if (_isNotificationUpdateRead)
					{
						await GetNotificationUpdateList();
					}
				}
			}
			catch (Exception)
			{
				await Alert.ShowAlertError(LocalResources.sSthWentWrong);
			}
			finally
			{
                ShowNewMessagesAlert = false;
                await InvokeAsync(StateHasChanged);
            }
		}

		private async Task NotificationSentEvent(NotificationDto notification)
		{
			// Any kind other than Activity goes to the Update list.
			if (notification.Kind == NotificationKind.Activity)
			{
				_isNotificationActivityRead = false;
				_notificationActivityList.Insert(0, notification);

				// A new item was just inserted at index 0, so a count of 26 means the list was
				// full; dropping index 25 removes the oldest entry and keeps at most 25. For
				// example, 25 items plus 1 live one gives 26, and the 26th is removed.
				if (_notificationActivityList.Count >= 26) _notificationActivityList.RemoveAt(25);

				await _verticalScrollActivity.ScrollToTop();
			}
			else
			{
				_isNotificationUpdateRead = false;
				_notificationUpdateList.Insert(0, notification);

                if (_notificationUpdateList.Count >= 26) _notificationUpdateList.RemoveAt(25);

                await _verticalScrollUpdate.ScrollToTop();
			}

			ShowNewMessagesAlert = true;
            await InvokeAsync(StateHasChanged);
			// The parent callback runs after this component has re-rendered with the new item.
			await OnNotificationSend.InvokeAsync();
		}

		private async Task OnNotificationDialogOpen()
		{
			await _verticalScrollActivity.ScrollToTop();
			await _verticalScrollUpdate.ScrollToTop();

			// The menu marks read only the tab that was last selected. The other tab keeps its
			// unread state until it is clicked.
			if (_notificationKind.Equals(NotificationKind.Activity))
			{
				await MarkAsReadNotificationActivityList();
			}
			else
			{
				await MarkAsReadNotificationUpdateList();
			}
		}

		private async Task OnNotificationDialogClose()
		{
			// On close, the list is marked read again only if it still has unread items, which
			// avoids a needless request.
			if (_notificationKind.Equals(NotificationKind.Activity))
			{
				if (_notificationActivityList.Any(x => !x.IsRead))
				{
					await MarkAsReadNotificationActivityList();
				}
			}

			if (_notificationKind.Equals(NotificationKind.Update))
			{
				if (_notificationUpdateList.Any(x => !x.IsRead))
				{
					await MarkAsReadNotificationUpdateList();
				}
			}
		}

		private async Task CloseNotificationDialog()
		{
			if (HeaderMenu is not null)
			{
				await HeaderMenu.Hide();
			}
		}

		private bool IsExternalUrl(string url)
        {
			// Only URLs starting with "https", in any case, count as external. Null, empty and
			// plain "http" URLs are treated as internal.
			if (!string.IsNullOrEmpty(url) && url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unsubscribes from the live notification event so a disposed menu is no longer updated.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
            TenantState.SendNotificationEventAsync -= NotificationSentEvent;
        }
	}
}
