/*
 * Base Blazor component that derived components inherit to reach shared injected services: JS
 * interop, theme, HttpClient, alerts, toasts, tenant state and UI blocking. The `default!`
 * initialisers only silence nullable warnings, because the framework sets each property after
 * construction.
 */
using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Metronic.Keenthemes.Libs;
using Metronic.Services.Interfaces;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Client.Services;
using System.Net.Http;

namespace QuateNor.Client.Components;
public class ApplicationComponent : ComponentBase 
{
	[Inject]
	protected IKTJSRuntime JS { get; set; } = default!;

	[Inject]
	protected IKTTheme KTTheme { get; set; } = default!;

	[Inject]
	protected HttpClient Http { get; set; } = default!;

	[Inject]
	protected ISweetAlertService Alert { get; set; } = default!;

	[Inject]
	protected IToastService Toast { get; set; } = default!;

	[Inject]
	protected TenantStateService TenantState { get; set; } = default!;

	[Inject]
	protected IKTBlockUI BlockUI { get; set; } = default!;

}
