/*
 * Blazor page at /initiate that either collects the taxpayer's EFKA service credentials or shows a
 * progress panel while the initial data sync runs. On initialization it sends an already-synced
 * taxpayer to the root. Otherwise it asks the server whether credentials exist and uses the status
 * code to choose between the form and starting the sync at once. Saving or a confirmed skip starts
 * the same sync and switches to the progress panel. Sync events from the base class feed the
 * panel's message line.
 */
using Common.Localization;
using AccEnums = Common.Shared.AccServices.Enums;
using Common.Shared.AccServices.Entities;
using Common.Libs.Extensions;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Metronic.Components;
using Metronic.Components.Forms;
using Metronic.Enums;
using QuateNor.Shared.Resources;
using Metronic.Components.Containers;
using Metronic.Components.Typography;
using Common.Libs.Models;
using static QuateNor.Client.Services.TenantStateService;
using QuateNor.Shared.Models.Account;
using Common.Shared.AccServices.Enums.Taxpayer;
using System.Net;
using System.Text.Json;

namespace QuateNor.Client.Pages
{
	[Layout(typeof(Layout.ActivationLayout))]
	[Route("/initiate")]
	public class Initiate : ActiveTaxpayerPage
	{
		/// <summary>
		/// Selects which branch BuildRenderTree renders; set from the credentials check and cleared
		/// only after a successful save or a confirmed skip.
		/// </summary>
		private bool _ShowEfkaCredentials;
		private string _Tin;
		/// <summary>
		/// Captured by reference when the form renders, so these stay null while the progress
		/// branch is showing; SaveEfkaCredentials reads them and therefore only works from the
		/// form.
		/// </summary>
		private InputEdit _username;
		private InputEdit _password;
		/// <summary>
		/// Captured so SaveEfkaCredentials can disable both buttons while a request is in flight.
		/// </summary>
		private Metronic.Components.Forms.Button _skipBtn;
		private Metronic.Components.Forms.Button _saveEfksLoginBtn;
		/// <summary>
		/// Latest sync step message; starts empty, so the panel at first shows only the wait text.
		/// </summary>
		private string _SyncEventMessage = string.Empty;
		/// <summary>
		/// Kept from the credentials check because SaveEfkaCredentials later uses it to choose
		/// between the create and update endpoints.
		/// </summary>
		private HttpStatusCode _statusCode;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The form branch returns early, and the two branches use different sequence numbers,
			// so the renderer diffs them as separate subtrees.
			if (_ShowEfkaCredentials)
			{
				builder.OpenComponent<Form>(0);
				builder.AddComponentParameter(1, "Classes", new Enum[] { Width.W100, Margin.MB14 });
				builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create(this, SaveEfkaCredentials));
				// Both buttons sit inside this Form, so the Submit button raises OnSubmit and
				// calls SaveEfkaCredentials.
				builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderCredentialsForm);
				builder.CloseComponent();
				return;
			}

			builder.OpenComponent<Metronic.Components.Forms.Label>(4);
			builder.AddComponentParameter(5, "Classes", new Enum[] { Padding.P7, Display.Flex, AlignItems.Center, Margin.MB5, ButtonProperties.Outline, ButtonOutlineStyle.Dashed, ButtonActiveColor.LightPrimary });
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)RenderSyncProgress);
			builder.CloseComponent();
		}

		private void RenderCredentialsForm(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Div>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { TextPosition.Center, Margin.MB11 });
			// The icon is inserted as a MarkupString, so the SVG is rendered as HTML rather than
			// escaped text.
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(icon => icon.AddContent(0, (MarkupString)KTTheme.GetSvgIcon("com014.svg", "svg-icon svg-icon-9x"))));
			builder.CloseComponent();

			builder.OpenComponent<Div>(3);
			builder.AddComponentParameter(4, "Classes", new Enum[] { TextPosition.Center, Margin.MB11 });
			builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderTitle);
			builder.CloseComponent();

			builder.OpenComponent<Div>(6);
			builder.AddComponentParameter(7, "Classes", new Enum[] { WidthMax.MW450PX });
			builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderCredentialInputs);
			builder.CloseComponent();

			builder.OpenComponent<Div>(9);
			builder.AddComponentParameter(10, "Classes", new Enum[] { Display.Flex, FlexAlign.Stack, Margin.MB14 });
			builder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderButtons);
			builder.CloseComponent();
		}

		private void RenderTitle(RenderTreeBuilder builder)
		{
			builder.OpenComponent<H1>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { TextColor.Gray900, Margin.MB4 });
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(title => title.AddContent(0, LocalResources.sInitiateEfkaCredentialsTitle)));
			builder.CloseComponent();

			builder.OpenComponent<Div>(3);
			builder.AddComponentParameter(4, "Classes", new Enum[] { TextColor.Gray500, FontWeight.Semibold, FontSize.FS6, Margin.MB6 });
			// Cast to MarkupString so any HTML inside the resource text renders instead of being
			// escaped.
			builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(subTitle => subTitle.AddContent(0, (MarkupString)LocalResources.sInitiateEfkaCredentialsSubTitle)));
			builder.CloseComponent();

			builder.OpenComponent<Div>(6);
			builder.AddComponentParameter(7, "Classes", new Enum[] { TextColor.Gray900, FontWeight.Bolder, FontSize.FS3 });
			builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(tin => tin.AddContent(0, _Tin)));
			builder.CloseComponent();
		}

		private void RenderCredentialInputs(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Div>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { TextPosition.Center, Margin.MB8 });
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(row =>
			{
				row.OpenComponent<Div>(0);
				row.AddComponentParameter(1, "Classes", new Enum[] { Margin.MXAuto });
				row.AddComponentParameter(2, "ChildContent", (RenderFragment)(inputs =>
				{
					inputs.OpenComponent<InputEdit>(0);
					inputs.AddComponentParameter(1, "ControlStyle", FormControlStyle.Transparent);
					inputs.AddComponentParameter(2, "Placeholder", LocalResources.sUsername);
					inputs.AddComponentParameter(3, "Name", "email");
					inputs.AddComponentParameter(4, "Classes", new Enum[] { Margin.MB6 });
					// Captures the InputEdit instance so its value can be read on submit, because
					// no binding is used.
					inputs.AddComponentReferenceCapture(5, value => _username = (InputEdit)value);
					inputs.CloseComponent();

					inputs.OpenComponent<InputEdit>(6);
					inputs.AddComponentParameter(7, "ControlType", FormControlType.Password);
					inputs.AddComponentParameter(8, "ControlStyle", FormControlStyle.Transparent);
					inputs.AddComponentParameter(9, "Placeholder", LocalResources.sPassword);
					inputs.AddComponentParameter(10, "Name", "password");
					inputs.AddComponentParameter(11, "Classes", new Enum[] { Margin.MB6 });
					inputs.AddComponentReferenceCapture(12, value => _password = (InputEdit)value);
					inputs.CloseComponent();
				}));
				row.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderButtons(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Metronic.Components.Forms.Button>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { Width.W100, Margin.ME3 });
			builder.AddComponentParameter(2, "Color", (ButtonColor?)ButtonColor.Secondary);
			builder.AddComponentParameter(3, "Text", LocalResources.sInitiateEfkaSkip);
			// Skip uses OnClick and is not a submit button, so pressing it runs
			// SkipEfkaCredentials without triggering form validation or saving.
			builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<Metronic.Components.Forms.Button>(this, SkipEfkaCredentials));
			builder.AddComponentReferenceCapture(5, value => _skipBtn = (Metronic.Components.Forms.Button)value);
			builder.CloseComponent();

			builder.OpenComponent<Metronic.Components.Forms.Button>(6);
			builder.AddComponentParameter(7, "Classes", new Enum[] { FontWeight.Bolder, Width.W100, Margin.MXAuto });
			builder.AddComponentParameter(8, "Color", (ButtonColor?)ButtonColor.Primary);
			builder.AddComponentParameter(9, "Text", LocalResources.sInitiateEfkaSave);
			// Submit makes this button submit the enclosing Form, which is how SaveEfkaCredentials
			// is reached.
			builder.AddComponentParameter(10, "Submit", true);
			builder.AddComponentReferenceCapture(11, value => _saveEfksLoginBtn = (Metronic.Components.Forms.Button)value);
			builder.CloseComponent();
		}

		private void RenderSyncProgress(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Div>(0);
			builder.AddComponentParameter(1, "Classes", new Enum[] { Width.W40PX, Margin.ME10 });
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(loader =>
			{
				loader.OpenComponent<Loading>(0);
				loader.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<Span>(3);
			builder.AddComponentParameter(4, "Classes", new Enum[] { Display.Block, FontWeight.Semibold, TextPosition.Start });
			builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(text =>
			{
				text.OpenComponent<Span>(0);
				text.AddComponentParameter(1, "Classes", new Enum[] { TextColor.Gray900, FontWeight.Bolder, Display.Block, FontSize.FS4, Margin.MB3 });
				text.AddComponentParameter(2, "ChildContent", (RenderFragment)(wait => wait.AddContent(0, LocalResources.sInitiateWaitMessage)));
				text.CloseComponent();

				text.OpenComponent<Span>(3);
				text.AddComponentParameter(4, "Classes", new Enum[] { TextColor.Gray500, FontWeight.Semibold, FontSize.FS6 });
				// Rendered from the field that OnSyncEvent overwrites, so each new activation log
				// entry replaces the previous text.
				text.AddComponentParameter(5, "ChildContent", (RenderFragment)(message => message.AddContent(0, _SyncEventMessage)));
				text.CloseComponent();
			}));
			builder.CloseComponent();
		}

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
			// TaxpayerInfo is awaited here for the redirect check and again below to read the TIN.
			if ((await TenantState.TaxpayerInfo).IsInitialSyncCompleted)
			{
				// Navigation does not stop this method, so it returns here explicitly.
				TenantState.NavigateTo("/", true, false);
				return;
			}
			var _taxPayer = await TenantState.TaxpayerInfo;
			_Tin = _taxPayer.TIN;

			// Removes the page-loading marker attribute from the body through JS interop before
			// the credentials check runs.
			await JS.InvokeVoidAsync("document.body.removeAttribute", "data-kt-app-page-loading");
			using (var resp = await Http.GetAsync("account/HasEfkaCredentials"))
			{
				_statusCode = resp.StatusCode;
				// Example: a 404 shows the form and later uses "create"; a 204 shows the form and
				// later uses "update"; a 200 or any other code, such as 500, hides the form and
				// starts the sync immediately.
				_ShowEfkaCredentials = _statusCode == HttpStatusCode.NotFound || _statusCode == HttpStatusCode.NoContent;
				if (!_ShowEfkaCredentials)
				{
					// The sync request's response is not inspected; progress arrives afterwards
					// through OnSyncEvent.
					await Http.PostAsync("synchronization/sync-initial-data", null);
				}
				// Requests a render so the branch chosen from the status code appears.
				StateHasChanged();
			}
		}

		protected override async Task OnSyncEvent(SyncEventKind kind, Guid syncId, DataSyncLog syncLog)
		{
			// Only activation-data sync events that carry at least one log entry change the
			// message; the base handler still runs for every event.
			if (syncLog.SyncType == AccEnums.TaxPayer.SyncType.ActivationData && syncLog.ActionLogger is not null && syncLog.ActionLogger.Any())
			{
				// Takes the Message of the last logger entry, treating it as the most recent step.
				_SyncEventMessage = syncLog.ActionLogger.Last().Value.Message!;
				// Goes through InvokeAsync because sync events may arrive outside the renderer's
				// synchronization context.
				await InvokeAsync(StateHasChanged);
			}
			await base.OnSyncEvent(kind, syncId, syncLog);
		}

		private async Task SaveEfkaCredentials()
		{
			// Each empty field shows its own required-field alert and returns before any button
			// state changes, so nothing needs to be restored.
			if (String.IsNullOrEmpty(_username.GetValue()))
			{
				await Alert.ShowAlertError(String.Format(LocalResources.sFieldIsRequired, LocalResources.sUsername), GlobalResources.sError!);
				return;
			}
			if (String.IsNullOrEmpty(_password.GetValue()))
			{
				await Alert.ShowAlertError(String.Format(LocalResources.sFieldIsRequired, LocalResources.sPassword), GlobalResources.sError!);
				return;
			}

			// Disabling both buttons during the request stops a second submit or a skip from
			// starting while the save is still running.
			_skipBtn.Enabled = false;
			_saveEfksLoginBtn.Enabled = false;
			await _saveEfksLoginBtn.StartIndicator();
			try
			{
				// Example: with a stored 404 the URL is account/credentials/create; with a 204 it
				// is account/credentials/update.
				await Http.Post($"account/credentials/" + (_statusCode == HttpStatusCode.NotFound ? "create" : "update"), new ServiceCredentialsDto()
				{
					Source = EServiceType.EFKA,
					Username = _username.GetValue()!,
					Password = _password.GetValue()!
				});
				// Reached only when the credentials post does not throw; on an exception the form
				// stays visible and the error text is shown in an alert.
				_ShowEfkaCredentials = false;
				await Http.PostAsync("synchronization/sync-initial-data", null);
				StateHasChanged();
			}
			catch (Exception ex)
			{
				await Alert.ShowAlertError(ex.Message, GlobalResources.sError!);
			}
			finally
			{
				// Runs after both success and failure so the buttons are re-enabled and the
				// indicator is stopped even when the form is no longer rendered.
				_skipBtn.Enabled = true;
				_saveEfksLoginBtn.Enabled = true;
				await _saveEfksLoginBtn.StopIndicator();
			}
		}

		private async Task SkipEfkaCredentials()
		{
			// Cancelling the confirmation leaves the form as it is, and no request is made.
			var result = await Alert.ShowConfirmation(LocalResources.sInitiateEfkaSkipMessage);
			if (result.IsConfirmed)
			{
				_ShowEfkaCredentials = false;
				// Starts the same initial sync as the other paths, but without saved credentials.
				await Http.PostAsync("synchronization/sync-initial-data", null);
				StateHasChanged();
			}
		}

	}
}
