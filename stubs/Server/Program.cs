// Stand-in for the QuateNor backend: serves the client, its API, the tenant hub and cookie sessions on one origin,
// over an in-memory store loaded from the data file, with small stand-ins for the outside services behind it.
using Common.Libs.Extensions;
using Microsoft.AspNetCore.Authentication.Cookies;
using QuateNor.Server.Endpoints;
using QuateNor.Server.Hubs;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options =>
    {
        options.ExpireTimeSpan = TimeSpan.FromMinutes(30);
        options.SlidingExpiration = true;
        // An API call without a session gets 401 (403 when refused), never a login page.
        options.Events.OnRedirectToLogin = context =>
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return Task.CompletedTask;
        };
        options.Events.OnRedirectToAccessDenied = context =>
        {
            context.Response.StatusCode = StatusCodes.Status403Forbidden;
            return Task.CompletedTask;
        };
    });
builder.Services.AddAuthorization();
builder.Services.AddSignalR();

builder.Services.Configure<SyncOptions>(builder.Configuration.GetSection("Sync"));
builder.Services.Configure<DocumentOptions>(builder.Configuration.GetSection("Documents"));
builder.Services.AddSingleton<DataStore>();
builder.Services.AddSingleton<TenantEvents>();
builder.Services.AddSingleton<SyncRunner>();
builder.Services.AddSingleton<DocumentStore>();
builder.Services.AddSingleton<Outbox>();
builder.Services.AddSingleton<EpsilonPayInstructions>();

var app = builder.Build();

// Load the store at start, so a bad data file stops the start.
app.Services.GetRequiredService<DataStore>();

if (app.Environment.IsDevelopment())
    app.UseWebAssemblyDebugging();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();

// Every API route needs a session of a taxpayer the store knows.
var api = app.MapGroup("").RequireAuthorization().AddEndpointFilter(async (context, next) =>
{
    var taxpayerId = context.HttpContext.User.Claims.GetTaxpayerGuidId();
    var known = context.HttpContext.RequestServices.GetRequiredService<DataStore>().Read(d => d.Taxpayers.Any(t => t.Id == taxpayerId));
    return known ? await next(context) : Results.Unauthorized();
});

app.MapSessionEndpoints(api);
app.MapAccountEndpoints(api);
app.MapSyncEndpoints(api);
app.MapPageEndpoints(api);
app.MapEBillsEndpoints(api);
app.MapDebtsEndpoints(api);
app.MapEpsilonPayEndpoints(api);
app.MapTflEndpoints(api);
app.MapDashboardEndpoints(api);
app.MapHub<TenantHub>("/hubs/tenant");

app.MapFallbackToFile("index.html");

app.Run();

public partial class Program { }
