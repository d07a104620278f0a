// Stand-in for the backend's document storage: keeps files in memory, serves them under /files/{id}, and answers a
// download request with plain text, either a URL at once or a ticket that the hub's upload event completes later.
using System.Collections.Concurrent;
using Microsoft.Extensions.Options;
using QuateNor.Server.Hubs;

namespace QuateNor.Server.Services;

public class DocumentOptions
{
    /// <summary>How long a ticketed document takes before its upload event, in milliseconds.</summary>
    public int DelayMs { get; set; } = 300;
}

public record DocumentFile(string FileName, string ContentType, byte[] Content);

public record StoredDocument(Guid Id, Guid TaxpayerId, DocumentFile File);

public class DocumentStore(TenantEvents events, IOptions<DocumentOptions> options, ILogger<DocumentStore> log)
{
    private readonly ConcurrentDictionary<Guid, StoredDocument> _documents = new();

    /// <summary>The answer of a download endpoint: raw text (a URL, a ticket or ""), never a JSON string.</summary>
    public static IResult Answer(string urlOrTicket) => Results.Text(urlOrTicket, "text/plain");

    public static string Url(Guid id) => $"/files/{id}";

    /// <summary>Stores a file now and returns its URL.</summary>
    public string Save(Guid taxpayerId, DocumentFile file) => Save(Guid.NewGuid(), taxpayerId, file);

    /// <summary>Returns a ticket at once; in the background makes and stores the file, then raises
    /// UploadToStorageCompletedSuccesfully (docId, URL, ticket) or UploadToStorageCompletedFaulty (docId, error, ticket)
    /// on the tenant's group.</summary>
    public string SaveLater(Guid tenantId, Guid taxpayerId, Func<Task<DocumentFile>> make)
    {
        var ticket = Guid.NewGuid().ToString();
        var docId = Guid.NewGuid();
        _ = Task.Run(async () =>
        {
            await Task.Delay(options.Value.DelayMs);
            try
            {
                var url = Save(docId, taxpayerId, await make());
                await events.UploadToStorageCompletedSuccesfully(tenantId, docId, url, ticket);
            }
            catch (Exception ex)
            {
                log.LogWarning("Document {Ticket} failed: {Error}", ticket, ex.Message);
                await events.UploadToStorageCompletedFaulty(tenantId, docId, ex.Message, ticket);
            }
        });
        return ticket;
    }

    public StoredDocument? Get(Guid id) => _documents.GetValueOrDefault(id);

    private string Save(Guid id, Guid taxpayerId, DocumentFile file)
    {
        _documents[id] = new StoredDocument(id, taxpayerId, file);
        return Url(id);
    }
}
