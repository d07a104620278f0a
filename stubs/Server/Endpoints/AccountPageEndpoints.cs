// Stand-in for the backend's endpoints of the account page: storage quota, the taxpayer's documents and business
// activities, the AMKA, the e-service credentials' list and deletion (CredentialsEndpoints saves them), the alert
// settings, and the subscription portal's profile and storage pages.
using System.Security.Claims;
using System.Text.RegularExpressions;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.DataTransferObjects.TaxpayerAlert;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.AccServices.Enums.TaxpayerAlert;
using Common.Shared.Scrapers.Models.Aade;
using Microsoft.AspNetCore.Mvc;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Models.Cronus;

namespace QuateNor.Server.Endpoints;

public static partial class AccountPageEndpoints
{
    [GeneratedRegex(@"^\d{11}$")]
    private static partial Regex Amka();

    [GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
    private static partial Regex Email();

    public static void MapAccountPageEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        api.MapGet("/account/StorageInfo", (ClaimsPrincipal user, DataStore store) =>
        {
            var quota = store.Read(d => d.StorageQuotas.FirstOrDefault(q => q.TaxpayerId == user.Claims.GetTaxpayerGuidId()));
            return quota is null
                ? Results.Text("No storage belongs to this subscription.", statusCode: StatusCodes.Status404NotFound)
                : Results.Json(new CronusStorageAvailableSpaceDto
                {
                    Total = quota.Total, Used = quota.Used, Available = quota.Total - quota.Used,
                    SubscriptionId = quota.SubscriptionId, EndDate = quota.EndDate,
                });
        });

        api.MapGet("/account/NaturalPersonFile", (ClaimsPrincipal user, DataStore store) => StoredFile(user, store, "NaturalPerson"));
        api.MapGet("/account/CompanyDetailsFile", (ClaimsPrincipal user, DataStore store) => StoredFile(user, store, "CompanyDetails"));

        // The table draws in the browser: it posts once for every row (Length -1); search, order and page are honoured all the same.
        api.MapPost("/account/BusinessActivities", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var all = d.BusinessActivities.Where(a => a.TaxpayerId == user.Claims.GetTaxpayerGuidId()).ToList();
            IEnumerable<BusinessActivityRecord> rows = all;
            if (!string.IsNullOrWhiteSpace(post.Search))
                rows = rows.Where(a => new[] { a.Kwdikos, a.Drasthriothta, a.EidosText }.Any(v => v.Contains(post.Search.Trim(), StringComparison.CurrentCultureIgnoreCase)));
            // Without an order asked for: the main activity first, then by start.
            var ordered = rows.OrderBy(a => a.EidosText == "Main" ? 0 : 1).ThenBy(a => a.HmEnarxhs).ThenBy(a => a.Kwdikos).Select(a => new BusinessActivity
            {
                Kwdikos = a.Kwdikos, Drasthriothta = a.Drasthriothta, EidosText = a.EidosText, HmEnarxhs = a.HmEnarxhs, HmDiakophs = a.HmDiakophs,
            });
            return DataTables.Page(post, all.Count, ordered);
        }));

        // An AMKA the user types is not the official one of the insurance registry.
        api.MapPut("/account/amka", (ClaimsPrincipal user, DataStore store, [FromBody] string? amka) =>
        {
            if (amka is null || !Amka().IsMatch(amka))
                return Results.Text("An AMKA has 11 digits.", statusCode: StatusCodes.Status400BadRequest);
            store.Write(d =>
            {
                var personal = d.Taxpayer(user.Claims.GetTaxpayerGuidId()).UserInfo.PersonalDetails;
                personal.AMKA = amka;
                personal.IsAMKAOfficial = false;
            });
            return Results.Ok();
        });

        api.MapGet("/account/ServiceCredentials", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
            d.Credentials.Where(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId()).OrderBy(c => c.Source)
                .Select(c => new ServiceCredentialsDto { Id = c.Id, Source = c.Source, Username = c.Username, Password = c.Password }).ToList()));

        api.MapPost("/account/credentials/delete", (ClaimsPrincipal user, DataStore store, [FromBody] Guid id) => store.Write(d =>
        {
            var saved = d.Credentials.FirstOrDefault(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId() && c.Id == id);
            if (saved is null)
                return Results.Text("These credentials are not saved.", statusCode: StatusCodes.Status404NotFound);
            // The TaxisNet login the taxpayer activated with: the syncs read with it.
            if (saved.Source == EServiceType.ACC)
                return Results.Text("The TaxisNet credentials cannot be deleted.", statusCode: StatusCodes.Status400BadRequest);
            d.Credentials.Remove(saved);
            return Results.Ok();
        }));

        // A taxpayer with no settings yet gets every alert off and no e-mail.
        api.MapGet("/account/TaxpayerAlerts", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var setting = d.AlertSettings.FirstOrDefault(s => s.TaxpayerId == user.Claims.GetTaxpayerGuidId()) ?? new AlertSetting();
            return new TaxpayerAlertDto
            {
                Email = string.IsNullOrEmpty(setting.Email) ? null : setting.Email,
                PhoneNumber = string.IsNullOrEmpty(setting.PhoneNumber) ? null : setting.PhoneNumber,
                DocumentSubmited = Type(setting.DocumentSubmited), NewDebt = Type(setting.NewDebt), ExpDueDateDebt = Type(setting.ExpDueDateDebt),
                NewEbill = Type(setting.NewEbill), ExpDueDateEbill = Type(setting.ExpDueDateEbill),
                UploadedPayRollPaymentRcpts = Type(setting.UploadedPayRollPaymentRcpts), UploadedPayRollPeriods = Type(setting.UploadedPayRollPeriods),
            };
        }));

        // Only the alert selection changes here; the e-mail and phone have their own updates.
        api.MapPut("/account/TaxpayerAlerts/update", (ClaimsPrincipal user, DataStore store, TaxpayerAlertDto dto) =>
        {
            store.Write(d =>
            {
                var setting = AlertSettingOf(d, user);
                setting.DocumentSubmited = Channels(dto.DocumentSubmited);
                setting.NewDebt = Channels(dto.NewDebt);
                setting.ExpDueDateDebt = Channels(dto.ExpDueDateDebt);
                setting.NewEbill = Channels(dto.NewEbill);
                setting.ExpDueDateEbill = Channels(dto.ExpDueDateEbill);
                setting.UploadedPayRollPaymentRcpts = Channels(dto.UploadedPayRollPaymentRcpts);
                setting.UploadedPayRollPeriods = Channels(dto.UploadedPayRollPeriods);
            });
            return Results.Ok();
        });

        api.MapPut("/account/TaxpayerAlerts/email/update", (ClaimsPrincipal user, DataStore store, TaxpayerAlertsEmailDto dto) =>
        {
            var email = dto.Email?.Trim() ?? "";
            if (!Email().IsMatch(email))
                return Results.Text("This is not an e-mail address.", statusCode: StatusCodes.Status400BadRequest);
            store.Write(d => AlertSettingOf(d, user).Email = email);
            return Results.Ok();
        });

        app.MapGet("/redirect/ToCronusProfile", (ClaimsPrincipal user, DataStore store) =>
            PageEndpoints.Page("Subscription portal: profile", "This page stands in for the subscription portal's profile page, where a user edits the account.",
                SignedIn(user, store, t => $"Profile of {t.Username}: {t.Name}, {t.Title}.")));

        app.MapGet("/redirect/ToCronusStorage", (ClaimsPrincipal user, DataStore store) =>
            PageEndpoints.Page("Subscription portal: storage", "This page stands in for the subscription portal's page where a user buys document storage.",
                SignedIn(user, store, t => store.Read(d => d.StorageQuotas.FirstOrDefault(q => q.TaxpayerId == t.Id)) is { } q
                    ? $"Storage of {t.Username}: {q.Used.ToStorageString()} used of {q.Total.ToStorageString()}."
                    : $"{t.Username} has no storage yet.")));
    }

    private static IResult StoredFile(ClaimsPrincipal user, DataStore store, string kind)
    {
        var file = store.Read(d => d.Files.FirstOrDefault(f => f.TaxpayerId == user.Claims.GetTaxpayerGuidId() && f.Kind == kind));
        return file is null
            ? Results.Text("This document is not available for the taxpayer.", statusCode: StatusCodes.Status404NotFound)
            : Results.File(Convert.FromBase64String(file.ContentBase64), file.ContentType, file.FileName);
    }

    private static AlertType Type(AlertChannels channels) => (channels.Email, channels.Sms) switch
    {
        (true, true) => AlertType.Both,
        (true, false) => AlertType.EMail,
        (false, true) => AlertType.SMS,
        _ => AlertType.None,
    };

    private static AlertChannels Channels(AlertType type) => new()
    {
        Email = type is AlertType.EMail or AlertType.Both,
        Sms = type is AlertType.SMS or AlertType.Both,
    };

    /// <summary>The taxpayer's alert settings, added (every alert off) when missing.</summary>
    private static AlertSetting AlertSettingOf(StoreData d, ClaimsPrincipal user)
    {
        var taxpayerId = user.Claims.GetTaxpayerGuidId();
        var setting = d.AlertSettings.FirstOrDefault(s => s.TaxpayerId == taxpayerId);
        if (setting is null)
            d.AlertSettings.Add(setting = new AlertSetting { Id = Guid.NewGuid(), TaxpayerId = taxpayerId });
        return setting;
    }

    private static string? SignedIn(ClaimsPrincipal user, DataStore store, Func<Taxpayer, string> text) =>
        user.Identity?.IsAuthenticated == true && store.Read(d => d.Taxpayers.FirstOrDefault(t => t.Id == user.Claims.GetTaxpayerGuidId())) is { } taxpayer
            ? text(taxpayer)
            : null;
}
