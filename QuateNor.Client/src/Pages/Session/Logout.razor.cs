/*
 * Logout page that requires an authorized user and renders only a forced full-page redirect to
 * /session/Logout. While it initializes, it marks the body element as page-loading through the
 * theme's JavaScript helper.
 */
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;

namespace QuateNor.Client.Pages.Session
{
	[Authorize, Route("/logout")]
	public class Logout : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<RedirectTo>(0);
			builder.AddComponentParameter(1, "ForceLoad", true);
			builder.AddComponentParameter(2, "Location", "/session/Logout");
			builder.AddComponentParameter(3, "AddReturnUrl", false);
			builder.CloseComponent();
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			// This sets data-kt-app-page-loading to "on" before the redirect leaves the page.
			new Metronic.Layout.Helpers.KTThemeHelpers(JS).addBodyAttribute("data-kt-app-page-loading", "on");
		}

		[Inject]private IKTJSRuntime JS { get; set; } 
    }
}
