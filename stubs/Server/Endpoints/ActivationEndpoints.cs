// Stand-in for the backend's activation endpoints and what AADE answers behind them: the official contact of a TIN, the
// TIN a natural person activates with, the activation codes sent by SMS or e-mail (to the outbox), the TaxisNet sign-in,
// the EFKA credentials status, and the initial import that reads what the offices hold for the taxpayer.
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Activation;
using QuateNor.Shared.Resources;

namespace QuateNor.Server.Endpoints;

public static class ActivationEndpoints
{
    /// <summary>The TaxisNet login the activation page posts.</summary>
    public record AadeLogin(string? Username, string? Password);

    public static void MapActivationEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // The official e-mail and phone AADE holds for the taxpayer's TIN; neither when it holds none.
        api.MapGet("/activation/contactinfo", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var contact = Contact(d, d.Taxpayer(user.Claims.GetTaxpayerGuidId()));
            return new OfficialContactInfo { Email = contact?.Email, Phone = contact?.Phone };
        }));

        // A natural person activates with one of the TINs on record for them.
        api.MapPost("/activation/UpdateTaxpayerTIN", (ClaimsPrincipal user, DataStore store, [FromBody] string? tin) => store.Write(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            if (!d.ActivationTins.Any(t => t.TaxpayerId == taxpayer.Id && t.TIN == tin))
                return Results.Text($"The TIN {tin} is not one of the TINs of your account.", statusCode: StatusCodes.Status400BadRequest);
            taxpayer.TIN = tin!;
            return Results.Ok();
        }));

        api.MapPost("/activation/sendsmscode", (ClaimsPrincipal user, DataStore store, Outbox outbox) =>
            SendCode(user, store, outbox, OutboxChannel.Sms));

        api.MapPost("/activation/sendemailcode", (ClaimsPrincipal user, DataStore store, Outbox outbox) =>
            SendCode(user, store, outbox, OutboxChannel.Email));

        // The code must be the last one sent to the official phone or e-mail of the TIN.
        api.MapPost("/activation/activateOTP", async (HttpContext http, DataStore store, Outbox outbox, [FromBody] string? code) =>
        {
            var contact = store.Read(d => Contact(d, d.Taxpayer(http.User.Claims.GetTaxpayerGuidId())));
            var last = outbox.Messages.LastOrDefault(m => m.Code is not null && contact is not null && (m.To == contact.Phone || m.To == contact.Email));
            if (last is null || !outbox.CheckCode(last.To, code))
                return Results.Text(LocalResources.sWrongOTP, statusCode: StatusCodes.Status400BadRequest);
            await Activate(http, store);
            return Results.Ok();
        });

        // The TaxisNet sign-in of the TIN; the login that passed is saved as the taxpayer's ACC credentials.
        api.MapPost("/activation/activateAADE", async (HttpContext http, DataStore store, [FromBody] AadeLogin login) =>
        {
            var accepted = store.Write(d =>
            {
                var taxpayer = d.Taxpayer(http.User.Claims.GetTaxpayerGuidId());
                if (!OfficeAccepts(d, taxpayer.TIN, EServiceType.ACC, login.Username, login.Password))
                    return false;
                var saved = d.Credentials.FirstOrDefault(c => c.TaxpayerId == taxpayer.Id && c.Source == EServiceType.ACC);
                if (saved is null)
                    d.Credentials.Add(saved = new ServiceCredential { Id = Guid.NewGuid(), TaxpayerId = taxpayer.Id, Source = EServiceType.ACC });
                saved.Username = login.Username!;
                saved.Password = login.Password!;
                return true;
            });
            if (!accepted)
                return Results.Text(LocalResources.sWrongCredentials, statusCode: StatusCodes.Status400BadRequest);
            await Activate(http, store);
            return Results.Ok();
        });

        // 404: no EFKA credentials saved; 204: saved, but EFKA no longer accepts them; 200 (true): saved and accepted.
        api.MapGet("/account/HasEfkaCredentials", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            var saved = d.Credentials.FirstOrDefault(c => c.TaxpayerId == taxpayer.Id && c.Source == EServiceType.EFKA);
            if (saved is null)
                return Results.NotFound();
            return OfficeAccepts(d, taxpayer.TIN, EServiceType.EFKA, saved.Username, saved.Password) ? Results.Ok(true) : Results.NoContent();
        }));

        // The initial import, once: ActivationData reads what the offices hold with the saved credentials, then Initial
        // marks the taxpayer initialized when that read succeeded.
        api.MapPost("/synchronization/sync-initial-data", (ClaimsPrincipal user, DataStore store, SyncRunner runner) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            if (store.Read(d => d.Taxpayer(taxpayerId).Initialized))
                return Results.Conflict();
            runner.Start(taxpayerId, new SyncStep(SyncType.ActivationData, ImportActivationData), new SyncStep(SyncType.Initial, CompleteInitial));
            return Results.Ok();
        });
    }

    private static OfficialContact? Contact(StoreData d, Taxpayer taxpayer) => d.OfficialContacts.FirstOrDefault(c => c.TIN == taxpayer.TIN);

    /// <summary>True when the office holds this login for the TIN.</summary>
    public static bool OfficeAccepts(StoreData d, string tin, EServiceType source, string? username, string? password) =>
        d.OfficeLogins.Any(l => l.TIN == tin && l.Source == source && l.Username == username && l.Password == password);

    private static IResult SendCode(ClaimsPrincipal user, DataStore store, Outbox outbox, OutboxChannel channel)
    {
        var contact = store.Read(d => Contact(d, d.Taxpayer(user.Claims.GetTaxpayerGuidId())));
        var to = channel == OutboxChannel.Sms ? contact?.Phone : contact?.Email;
        if (string.IsNullOrEmpty(to))
            return Results.Text($"AADE holds no official {(channel == OutboxChannel.Sms ? "mobile phone" : "e-mail")} for this TIN.", statusCode: StatusCodes.Status400BadRequest);
        var code = Outbox.NewCode();
        outbox.Send(channel, to, $"Your QuateNor activation code: {code}", code);
        return Results.Ok();
    }

    /// <summary>Marks the taxpayer activated and re-issues the session cookie with the store's claims.</summary>
    private static async Task Activate(HttpContext http, DataStore store)
    {
        var principal = store.Write(d =>
        {
            var taxpayerId = http.User.Claims.GetTaxpayerGuidId();
            d.Taxpayer(taxpayerId).Activated = true;
            return SessionClaims.Principal(d, taxpayerId);
        });
        await http.SignInAsync(SessionClaims.Scheme, principal!);
    }

    /// <summary>Reads, area by area, what the offices hold for the TIN; an office whose login is not saved is skipped with a warning.</summary>
    private static async Task ImportActivationData(SyncContext context)
    {
        var read = context.Store.Read(d =>
        {
            var taxpayer = d.Taxpayer(context.TaxpayerId);
            bool Saved(EServiceType source) => d.Credentials.Any(c => c.TaxpayerId == taxpayer.Id && c.Source == source
                && OfficeAccepts(d, taxpayer.TIN, source, c.Username, c.Password));
            int DebtsOf(DebtMainCategory office) => d.Debts.Count(x => x.TaxpayerId == taxpayer.Id && x.Office == office);
            return new
            {
                taxpayer.TIN,
                Activities = d.BusinessActivities.Count(a => a.TaxpayerId == taxpayer.Id),
                Acc = Saved(EServiceType.ACC),
                Efka = Saved(EServiceType.EFKA),
                TaxDocuments = d.TaxDocuments.Count(t => t.TaxpayerId == taxpayer.Id),
                AadeDebts = DebtsOf(DebtMainCategory.AADE),
                EfkaDebts = DebtsOf(DebtMainCategory.EFKA),
            };
        });

        await context.Report($"AADE: {read.Activities} business activities of TIN {read.TIN}.");
        if (read.Acc)
        {
            await context.Report($"{LocalResources.sSyncAadeDocCompleted} ({read.TaxDocuments})");
            await context.Report($"{LocalResources.sAadeDebtsSyncCompleted} ({read.AadeDebts})");
        }
        else
        {
            await context.Report(LocalResources.sSyncAadeTaxDocumentsMissingCredentials, ActionType.Warning);
            await context.Report(LocalResources.sSyncAadeDebtsMissingCredentials, ActionType.Warning);
        }
        if (read.Efka)
            await context.Report($"{LocalResources.sSyncEfkaDebtsCompleted} ({read.EfkaDebts})");
        else
            await context.Report(LocalResources.sSyncEfkaDebtsMissingCredentials, ActionType.Warning);
    }

    private static async Task CompleteInitial(SyncContext context)
    {
        if (context.Store.Read(d => d.SyncLog(context.TaxpayerId, SyncType.ActivationData).IsCompletedSuccesfully) != true)
            throw new InvalidOperationException(LocalResources.sSyncInitialFailed);
        await context.Report(LocalResources.sSyncInitialCompleted);
        context.Store.Write(d => d.Taxpayer(context.TaxpayerId).Initialized = true);
    }
}
