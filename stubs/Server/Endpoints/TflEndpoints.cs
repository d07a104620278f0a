// Stand-in for the backend's tax-forms library endpoints: the filter lists, the documents table, the document details,
// the download (a ticket that the hub's upload event completes) and the e-mail of documents (to the outbox, its result
// over the hub's SendTaxDocumentsEmailCompleted). Every answer is computed from the store's TaxDocuments.
using System.ComponentModel;
using System.Reflection;
using System.Security.Claims;
using System.Text.RegularExpressions;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.Document;
using Common.Shared.Scrapers.Enums.Statements;
using Microsoft.Extensions.Options;
using QuateNor.Server.Hubs;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.TaxDocuments;

namespace QuateNor.Server.Endpoints;

public static class TflEndpoints
{
    /// <summary>The e-mail pattern the client checks recipients with (RegexType.Email's [Description]).</summary>
    private static readonly Regex EmailPattern = new(
        $"^(?:{typeof(RegexType).GetField(nameof(RegexType.Email))!.GetCustomAttribute<DescriptionAttribute>()!.Description})$");

    public static void MapTflEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // The filter lists: the categories, kinds and types the taxpayer's documents have, value → display name.
        api.MapGet("/tfl/doc-category-filter", (ClaimsPrincipal user, DataStore store) =>
            Labels(store.Read(d => Documents(d, user).Select(doc => doc.Category).ToList())));

        api.MapGet("/tfl/doc-periodKind-filter", (ClaimsPrincipal user, DataStore store) =>
            Labels(store.Read(d => Documents(d, user).Select(doc => Parse<PeriodKindEnum>(doc.Kind)).ToList())));

        api.MapGet("/tfl/doc-type-filter", (ClaimsPrincipal user, DataStore store) =>
            Labels(store.Read(d => Documents(d, user).Select(doc => Parse<TaxDocumentType>(doc.Type)).ToList())));

        // The documents table: searched, filtered (year, period, category, kind), newest year first, one page.
        api.MapPost("/tfl/TaxDocuments", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var all = Documents(d, user).ToList();
            var filtered = Filter(all, post).ToList();
            var page = post.Length < 0 ? filtered : filtered.Skip(Math.Max(post.Start, 0)).Take(post.Length);
            return new DatatableBaseResult
            {
                Draw = post.Draw,
                RecordsTotal = all.Count,
                RecordsFiltered = filtered.Count,
                Data = page.Select(ToListDto).ToList(),
            };
        }));

        // How many documents the table's search and filters give (the wizard's "my filtered documents").
        api.MapPost("/tfl/TaxDocsGridFiltered", (ClaimsPrincipal user, DataStore store, DataTablePostDto post) => store.Read(d =>
        {
            var all = Documents(d, user).ToList();
            return new DatatableBaseResult { Draw = post.Draw, RecordsTotal = all.Count, RecordsFiltered = Filter(all, post).Count() };
        }));

        // How many documents of the chosen years and types there are (the wizard's new selection).
        api.MapPost("/tfl/TaxDocsWizardFiltered", (ClaimsPrincipal user, DataStore store, TaxDocsSelectionDto selection) => store.Read(d =>
        {
            var all = Documents(d, user).ToList();
            return new DatatableBaseResult { RecordsTotal = all.Count, RecordsFiltered = BySelection(all, selection).Count() };
        }));

        api.MapGet("/tfl/DocumentDetails", (ClaimsPrincipal user, DataStore store, Guid id) =>
            store.Read(d => Documents(d, user).FirstOrDefault(doc => doc.Id == id)) is { } doc
                ? Results.Json(ToDetailsDto(doc))
                : Results.NotFound());

        // Plain text: a ticket; the document's file is copied to the storage in the background and the hub's upload
        // event brings its URL (or, for a document that has no file, the error).
        api.MapGet("/tfl/GetDownloadUrl", (ClaimsPrincipal user, DataStore store, DocumentStore documents, Guid documentId) =>
        {
            var found = store.Read(d => Documents(d, user).FirstOrDefault(doc => doc.Id == documentId) is { } doc
                ? (Document: doc, File: d.Files.FirstOrDefault(f => f.Id == doc.FileId && f.TaxpayerId == doc.TaxpayerId))
                : default);
            if (found.Document is null)
                return Results.NotFound();
            var (document, file) = found;
            return DocumentStore.Answer(documents.SaveLater(user.Claims.GetTenantGuidId(), document.TaxpayerId, () => Task.FromResult(
                file is null
                    ? throw new InvalidOperationException($"The document \"{document.Description}\" has no file.")
                    : new DocumentFile(FileName(document), file.ContentType, Convert.FromBase64String(file.ContentBase64)))));
        });

        // Takes the e-mail at once; in the background it goes to every recipient through the outbox with the files of
        // the chosen documents (one document, the table's filter, or years and types), and the result (null, or the
        // error) comes back over the hub.
        api.MapPost("/tfl/SendEmail", (ClaimsPrincipal user, DataStore store, Outbox outbox, TenantEvents events,
            IOptions<DocumentOptions> options, ILoggerFactory logs, TaxDocsSelectionDto selection) =>
        {
            var recipients = selection.EmailRecipients ?? [];
            if (recipients.Length == 0 || recipients.Any(r => !EmailPattern.IsMatch(r)))
                return Results.Text("Every recipient must be an e-mail address.", "text/plain", statusCode: StatusCodes.Status400BadRequest);
            if (string.IsNullOrWhiteSpace(selection.EmailSubject))
                return Results.Text("The subject is required.", "text/plain", statusCode: StatusCodes.Status400BadRequest);

            var tenantId = user.Claims.GetTenantGuidId();
            var chosen = store.Read(d =>
            {
                var all = Documents(d, user).ToList();
                // One document comes with the filter flag set too, so it is checked first.
                var documents = selection.HasSpecificDocument ? all.Where(doc => doc.Id == selection.SelectedDocumentId)
                    : selection.HasGridFilters ? Filter(all, selection.DataTablePostDto ?? new DataTablePostDto())
                    : BySelection(all, selection);
                return documents.Select(doc => (doc.Description, HasFile: doc.FileId is { } fileId && d.Files.Any(f => f.Id == fileId))).ToList();
            });

            _ = Task.Run(async () =>
            {
                await Task.Delay(options.Value.DelayMs);
                string? error = null;
                var attached = chosen.Where(doc => doc.HasFile).Select(doc => doc.Description).ToList();
                if (chosen.Count == 0)
                    error = "No documents match the selection.";
                else if (attached.Count == 0)
                    error = chosen.Count == 1 ? $"The document \"{chosen[0].Description}\" has no file." : "None of the chosen documents has a file.";
                else
                    foreach (var recipient in recipients)
                        outbox.Send(OutboxChannel.Email, recipient, $"{selection.EmailSubject}: {string.Join("; ", attached)}");
                logs.CreateLogger(typeof(TflEndpoints)).LogInformation("Tax documents e-mail of tenant {Tenant}: {Result}", tenantId, error ?? $"{attached.Count} sent");
                await events.SendTaxDocumentsEmailCompleted(tenantId, error);
            });
            return Results.Ok();
        });
    }

    private static IEnumerable<TaxDocument> Documents(StoreData d, ClaimsPrincipal user) =>
        d.TaxDocuments.Where(doc => doc.TaxpayerId == user.Claims.GetTaxpayerGuidId());

    /// <summary>The store keeps these enums as names ("Initial", "E1"); none or an unknown name is the enum's default (None).</summary>
    private static T Parse<T>(string? name) where T : struct, Enum => Enum.TryParse<T>(name, out var value) ? value : default;

    private static Dictionary<int, string> Labels<T>(IEnumerable<T> values) where T : struct, Enum =>
        values.Where(v => v.ToString() != "None").Distinct().OrderBy(v => v).ToDictionary(v => Convert.ToInt32(v), v => v.GetDisplayName());

    /// <summary>The table's search (in the descriptions, spouse and submission number) and filters, newest year first.</summary>
    private static IEnumerable<TaxDocument> Filter(IEnumerable<TaxDocument> documents, DataTablePostDto post)
    {
        if (!string.IsNullOrWhiteSpace(post.Search))
        {
            var text = post.Search.Trim();
            documents = documents.Where(doc => new[] { doc.ShortDescription, doc.Description, doc.Spouse, doc.SubmissionNumber, doc.Category.GetDisplayName() }
                .Any(field => field?.Contains(text, StringComparison.CurrentCultureIgnoreCase) == true));
        }
        foreach (var (key, value) in post.Filters)
        {
            var wanted = (value ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(v => int.TryParse(v, out var n) ? n : (int?)null).OfType<int>().ToHashSet();
            if (wanted.Count == 0)
                continue;
            documents = key.ToLowerInvariant() switch
            {
                "year" => documents.Where(doc => wanted.Contains(doc.Year)),
                // Trimesters are 101-104 and months 1-12, so one list holds both.
                "period" => documents.Where(doc => doc.PeriodType != StatementTaxPeriodType.Year && wanted.Contains(doc.Period)),
                "category" => documents.Where(doc => wanted.Contains((int)doc.Category)),
                "kind" => documents.Where(doc => wanted.Contains((int)Parse<PeriodKindEnum>(doc.Kind))),
                _ => documents,
            };
        }
        return documents.OrderByDescending(doc => doc.Year).ThenByDescending(doc => doc.SubmissionDate).ThenBy(doc => doc.Id);
    }

    private static IEnumerable<TaxDocument> BySelection(IEnumerable<TaxDocument> documents, TaxDocsSelectionDto selection) =>
        documents.Where(doc => selection.SelectedYears.ContainsKey(doc.Year)
            && selection.SelectedDocuments.ContainsKey((int)Parse<TaxDocumentType>(doc.Type)));

    private static TaxDocumentsListDto ToListDto(TaxDocument doc) => new()
    {
        Id = doc.Id,
        Year = doc.Year,
        SubmissionDate = doc.SubmissionDate,
        SubmissionNumber = doc.SubmissionNumber,
        PeriodType = doc.PeriodType,
        Period = doc.Period,
        Kind = Parse<PeriodKindEnum>(doc.Kind),
        DetailType = Parse<PeriodTypeEnum>(doc.DetailType),
        Type = Parse<TaxDocumentType>(doc.Type),
        Category = doc.Category,
        ShortDescription = doc.ShortDescription,
        Spouse = doc.Spouse,
        Description = doc.Description,
    };

    private static TaxDocumentDto ToDetailsDto(TaxDocument doc) => new()
    {
        Id = doc.Id,
        Description = doc.Description,
        SubmissionDate = doc.SubmissionDate,
        SubmissionNumber = doc.SubmissionNumber,
        Period = PeriodText(doc),
        Kind = Parse<PeriodKindEnum>(doc.Kind),
        Status = Parse<StatementPeriodDetailStatusEnum>(doc.Status),
        ChargeStatus = doc.ChargeStatus ?? StatementPeriodDetailXPMEnum.None,
        APDInsuranceDays = doc.APDInsuranceDays,
        APDEarnings = doc.APDEarnings,
        APDTotalContributions = doc.APDTotalContributions,
        PaymentCode = doc.PaymentCode,
        TotalAmount = doc.TotalAmount,
        InstallmentAmount = doc.InstallmentAmount,
        FirstInstallmentDate = doc.FirstInstallmentDate,
        DiscountAmount = doc.DiscountAmount,
        RefundAmount = doc.RefundAmount,
    };

    /// <summary>"March 2025", "2nd Trimester 2025" or "2025".</summary>
    private static string PeriodText(TaxDocument doc) => doc.PeriodType switch
    {
        StatementTaxPeriodType.Month => $"{doc.Period.ToMonthString()} {doc.Year}",
        StatementTaxPeriodType.Trimester => $"{(doc.Period - 100).ToTrimesterString()} {doc.Year}",
        _ => doc.Year.ToString(),
    };

    /// <summary>The download is named after the document.</summary>
    private static string FileName(TaxDocument doc) =>
        string.Concat($"{doc.Description}.pdf".Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '-' : c));
}
