/*
 * Login page built in code rather than markup. Outside Development it renders only a redirect to
 * /redirect/ToCronus with a full page load. In Development it renders a form with email, password
 * and subscription key inputs, a submit button and a link to the same redirect path. Each input
 * writes its text back to a matching property, and reference captures keep the inputs and button
 * so DoSubmit can disable them while the login request runs and re-enable them when it fails.
 */
using Common.Libs.Extensions;
using Common.Localization;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using System.Net.Http.Json;
using QuateNor.Client.Components;
using QuateNor.Client.Layout;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Session
{
	[Route("/login")]
	[Layout(typeof(AuthLayout))]
	public class Login : ComponentBase
	{
		private Form FormLogin { get; set; }
		private Button _submit;
		private InputEdit _email;
		private string Email { get; set; }
		private InputEdit _password;
		private string Password { get; set; }
		private InputEdit _subkey;
		private string SubscriptionKey { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// In any environment other than Development the method returns after the redirect, so
			// the form, the captured references and DoSubmit are never used there.
			if (!HostEnvironment.IsDevelopment())
			{
				builder.OpenComponent<RedirectTo>(0);
				builder.AddComponentParameter(1, "ForceLoad", true);
				builder.AddComponentParameter(2, "Location", "/redirect/ToCronus");
				builder.AddComponentParameter(3, "AddReturnUrl", false);
				builder.CloseComponent();
				return;
			}

			// Sequence numbers continue from 4 instead of restarting, so every frame this method
			// can emit has its own number; Blazor's diffing matches frames across renders by these
			// numbers.
			builder.OpenComponent<Form>(4);
			builder.AddComponentParameter(5, "Classes", new Enum[] { Width.W100 });
			// Because the callback's receiver is this component, Blazor re-renders the page after
			// DoSubmit finishes.
			builder.AddComponentParameter(6, "OnSubmit", EventCallback.Factory.Create(this, DoSubmit));
			builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(form =>
			{
				form.OpenComponent<CardBody>(8);
				form.AddComponentParameter(9, "ChildContent", (RenderFragment)(body =>
				{
					// Heading
					body.OpenComponent<Div>(10);
					body.AddComponentParameter(11, "Classes", new Enum[] { TextPosition.Center, Margin.Mb10 });
					body.AddComponentParameter(12, "ChildContent", (RenderFragment)(heading =>
					{
						heading.OpenComponent<H1>(13);
						heading.AddComponentParameter(14, "Classes", new Enum[] { TextColor.Gray900, Margin.Mb3, FontSize.Fs2x });
						heading.AddComponentParameter(15, "ChildContent", (RenderFragment)(title => title.AddContent(16, LocalResources.sSignIn)));
						heading.CloseComponent();
					}));
					body.CloseComponent();

					// Input fields
					body.OpenComponent<Div>(17);
					body.AddComponentParameter(18, "Classes", new Enum[] { Margin.Mb7 });
					body.AddComponentParameter(19, "ChildContent", (RenderFragment)(fields =>
					{
						fields.OpenComponent<Div>(20);
						fields.AddComponentParameter(21, "Classes", new Enum[] { Margin.Mb8, FormValidation.FvRow });
						fields.AddComponentParameter(22, "ChildContent", (RenderFragment)(row =>
						{
							row.OpenComponent<InputEdit>(23);
							row.AddComponentParameter(24, "ControlStyle", FormControlStyle.Solid);
							row.AddComponentParameter(25, "Placeholder", "Email");
							row.AddComponentParameter(26, "Required", true);
							row.AddComponentParameter(27, "Name", "email");
							// Value passes the current Email down and ValueChanged stores each
							// edit, which gives two-way binding; the same pattern is repeated for
							// Password and SubscriptionKey.
							row.AddComponentParameter(28, "Value", Email);
							row.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => Email = value)));
							// The reference is assigned only after the first render, so _email is
							// null until then; DoSubmit dereferences it without a null check.
							row.AddComponentReferenceCapture(30, value => _email = (InputEdit)value);
							row.CloseComponent();
						}));
						fields.CloseComponent();

						fields.OpenComponent<Div>(31);
						fields.AddComponentParameter(32, "Classes", new Enum[] { Margin.Mb7, FormValidation.FvRow });
						fields.AddComponentParameter(33, "ChildContent", (RenderFragment)(row =>
						{
							row.OpenComponent<InputEdit>(34);
							row.AddComponentParameter(35, "ControlType", FormControlType.Password);
							row.AddComponentParameter(36, "ControlStyle", FormControlStyle.Solid);
							row.AddComponentParameter(37, "Placeholder", "Password");
							row.AddComponentParameter(38, "Required", true);
							row.AddComponentParameter(39, "Name", "password");
							row.AddComponentParameter(40, "Value", Password);
							row.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => Password = value)));
							row.AddComponentReferenceCapture(42, value => _password = (InputEdit)value);
							row.CloseComponent();
						}));
						fields.CloseComponent();

						fields.OpenComponent<Div>(43);
						fields.AddComponentParameter(44, "Classes", new Enum[] { FormValidation.FvRow });
						fields.AddComponentParameter(45, "ChildContent", (RenderFragment)(row =>
						{
							row.OpenComponent<InputEdit>(46);
							row.AddComponentParameter(47, "ControlStyle", FormControlStyle.Solid);
							row.AddComponentParameter(48, "Placeholder", "Subscription Key");
							row.AddComponentParameter(49, "Required", true);
							row.AddComponentParameter(50, "Name", "subscriptionkey");
							row.AddComponentParameter(51, "Value", SubscriptionKey);
							row.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => SubscriptionKey = value)));
							row.AddComponentReferenceCapture(53, value => _subkey = (InputEdit)value);
							row.CloseComponent();
						}));
						fields.CloseComponent();
					}));
					body.CloseComponent();

					// Actions
					body.OpenComponent<Div>(54);
					body.AddComponentParameter(55, "Classes", new Enum[] { Display.Flex, FlexAlign.Center });
					body.AddComponentParameter(56, "ChildContent", (RenderFragment)(actions =>
					{
						actions.OpenComponent<Button>(57);
						actions.AddComponentParameter(58, "Classes", new Enum[] { Margin.Me4, FlexShrink.Zero });
						actions.AddComponentParameter(59, "Color", ButtonColor.Primary);
						actions.AddComponentParameter(60, "Text", GlobalResources.sSubmit);
						// Submit is true, so clicking this button submits the enclosing form,
						// which raises OnSubmit and runs DoSubmit.
						actions.AddComponentParameter(61, "Submit", true);
						actions.AddComponentReferenceCapture(62, value => _submit = (Button)value);
						actions.CloseComponent();

						actions.OpenComponent<UrlLink>(63);
						actions.AddComponentParameter(64, "HRef", "/redirect/ToCronus");
						actions.AddComponentParameter(65, "ForceLoad", true);
						actions.AddComponentParameter(66, "ChildContent", (RenderFragment)(link => link.AddContent(67, LocalResources.sMySubscriptions)));
						actions.CloseComponent();
					}));
					body.CloseComponent();
				}));
				form.CloseComponent();
			}));
			builder.AddComponentReferenceCapture(68, value => FormLogin = (Form)value);
			builder.CloseComponent();
		}

		private async Task DoSubmit()
		{
			// All three inputs and the button are disabled before the first await, so the values
			// cannot be edited and the form cannot be submitted again while the request is in
			// flight.
			_email.Enabled = false;
			_password.Enabled = false;
			_subkey.Enabled = false;
			_submit.Enabled = false;
			await _submit.StartIndicator();
			try
			{
				// The three bound properties are serialized as a JSON CronusLoginDto; the using
				// declaration disposes the response when the try block exits.
				using var response = await Http.PostAsJsonAsync("/session/LoginToSubscription", new Shared.Models.Cronus.CronusLoginDto()
				{
					Email = Email,
					Password = Password,
					SubscriptionKey = SubscriptionKey
				});
				// Any exception thrown by the post or by this check ends up in the catch block
				// below.
				await response.EnsureSuccess();
				// A forced reload of the root replaces the login entry in browser history; the
				// controls are not re-enabled on this path.
				Navigation.NavigateTo("/", true, true);
				return;
            }
            catch (Exception ex)
			{
				// On any failure the exception message is shown as a toast, and then every disable
				// step from the start of the method is undone in reverse, including stopping the
				// button indicator.
				await TS.ShowError(ex.Message);
				_email.Enabled = true;
				_password.Enabled = true;
				_subkey.Enabled = true;
				_submit.Enabled = true;
				await _submit.StopIndicator();
				// The Enabled changes were made on child component references rather than through
				// parameters, so an explicit re-render is requested here.
				StateHasChanged();
			}
		}
		[Inject]private NavigationManager Navigation {  get; set; }
		[Inject]private HttpClient Http {  get; set; }
		/// <summary>
		/// This is read only in BuildRenderTree, where it decides between the redirect and the
		/// form.
		/// </summary>
		[Inject]private IWebAssemblyHostEnvironment HostEnvironment { get; set; }
		[Inject] IToastService TS { get; set; }
	}
}
