/*
 * Wraps every page in the dark-sidebar shell and decides, from authentication and tenant state,
 * whether to redirect or render the app. An AuthorizeView picks one of two builders. Only an
 * activated and initialized tenant gets the header, sidebar, page body, chat and analytics
 * widgets. Both branches check activation before initialization, and every redirect goes through
 * one helper that reserves four sequence numbers per call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Metronic;
using Metronic.Keenthemes.Libs;
using Metronic.Layout;
using Metronic.Layout.Content;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using QuateNor.Client.Components;
using QuateNor.Client.Services;
using QuateNor.Client.Widgets.Analytics;
using QuateNor.Client.Widgets.Chat;

namespace QuateNor.Client.Layout;

/// <summary>
/// This layout is itself nested inside MasterInit.
/// </summary>
[Layout(typeof(MasterInit))]
public class MainLayout : LayoutComponentBase
{
    [Inject]
    private IWebAssemblyHostEnvironment HostEnvironment
    {
        get;
        set;
    } = null!;

    [Inject]
    private IKTJSRuntime JS
    {
        get;
        set;
    } = null!;

    [Inject]
    private TenantStateService TenantState
    {
        get;
        set;
    } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DarkSidebarApp>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(appBuilder =>
        {
            appBuilder.OpenComponent<AuthorizeView>(2);
            // Both fragments ignore the authentication context and return the builder method.
            // Authorized uses numbers 4 to 26 and NotAuthorized 28 to 47, with 27 between them.
            appBuilder.AddComponentParameter(3, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorized));
            appBuilder.AddComponentParameter(27, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => BuildNotAuthorized));
            appBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildAuthorized(RenderTreeBuilder builder)
    {
        // The order matters: a tenant that is neither activated nor initialized goes to /activate
        // first.
        if (!TenantState.IsActivated)
        {
            AddRedirect(builder, 4, "/activate", false);
        }
        else if (!TenantState.IsInitialized)
        {
            AddRedirect(builder, 8, "/initiate", false);
        }
        else
        {
            builder.OpenComponent<Header>(12);
            builder.CloseComponent();

            builder.OpenComponent<AppWrapper>(14);
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(wrapperBuilder =>
            {
                wrapperBuilder.OpenComponent<Sidebar>(16);
                wrapperBuilder.CloseComponent();

                wrapperBuilder.OpenComponent<AppMain>(18);
                wrapperBuilder.AddComponentParameter(19, "ChildContent", (RenderFragment)(mainBuilder =>
                {
                    mainBuilder.OpenComponent<ContentWrapper>(20);
                    mainBuilder.AddComponentParameter(21, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        // Body is the routed page's content, placed innermost in wrapper, main and
                        // content.
                        contentBuilder.AddContent(22, Body);
                    }));
                    mainBuilder.CloseComponent();
                }));
                wrapperBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<LiveChat>(24);
            builder.CloseComponent();

            builder.OpenComponent<GoogleAnalytics>(26);
            builder.CloseComponent();
        }

        // This call runs on every authorized render, including both redirect cases, and clears the
        // page-loading attribute on the body.
        JS.InvokeVoid("document.body.removeAttribute", new object[] { "data-kt-app-page-loading" });
    }

    private void BuildNotAuthorized(RenderTreeBuilder builder)
    {
        // TenantState's own flag is checked here, so a user it counts as authenticated is still
        // routed to activation, initialization or the root instead of a sign-in page.
        if (TenantState.IsAuthenticated)
        {
            if (!TenantState.IsActivated)
            {
                AddRedirect(builder, 28, "/activate", false);
                return;
            }
            if (!TenantState.IsInitialized)
            {
                AddRedirect(builder, 32, "/initiate", false);
                return;
            }
            AddRedirect(builder, 36, "/", false);
            return;
        }

        // Development hosts go to the in-app login page; any other environment falls through to
        // the external redirect below.
        if (HostEnvironment.IsDevelopment())
        {
            AddRedirect(builder, 40, "/login", false);
            return;
        }

        // This is the only redirect that passes ForceLoad as true.
        AddRedirect(builder, 44, "/redirect/ToCronus", true);
    }

    /// <summary>
    /// Uses sequence through sequence+3, so callers step by four; AddReturnUrl is always false
    /// here.
    /// </summary>
    private static void AddRedirect(RenderTreeBuilder builder, int sequence, string location, bool forceLoad)
    {
        builder.OpenComponent<RedirectTo>(sequence);
        builder.AddComponentParameter(sequence + 1, "ForceLoad", forceLoad);
        builder.AddComponentParameter(sequence + 2, "Location", location);
        builder.AddComponentParameter(sequence + 3, "AddReturnUrl", false);
        builder.CloseComponent();
    }
}
