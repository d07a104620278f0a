// Stand-in for the SMS and e-mail services: what would be sent is kept in memory and written to the log.
namespace QuateNor.Server.Services;

public enum OutboxChannel { Sms, Email }

public record OutboxMessage(OutboxChannel Channel, string To, string Text, string? Code, DateTimeOffset Date);

public class Outbox(ILogger<Outbox> log)
{
    private readonly List<OutboxMessage> _messages = [];

    public IReadOnlyList<OutboxMessage> Messages { get { lock (_messages) return _messages.ToList(); } }

    /// <summary>A new six-digit code.</summary>
    public static string NewCode() => Random.Shared.Next(0, 1_000_000).ToString("D6");

    public void Send(OutboxChannel channel, string to, string text, string? code = null)
    {
        lock (_messages) _messages.Add(new OutboxMessage(channel, to, text, code, DateTimeOffset.Now));
        log.LogInformation("Outbox {Channel} to {To}: {Text}", channel, to, text);
    }

    /// <summary>True when the last code sent to this address (by any channel) is the given one.</summary>
    public bool CheckCode(string to, string? code)
    {
        lock (_messages)
            return code is not null && _messages.LastOrDefault(m => m.To == to && m.Code is not null)?.Code == code;
    }
}
