// Stand-in for the EpsilonPay payment service's pending payment instructions: a payment asked for and waiting for the
// one-time code sent by SMS. Kept in memory; a payment made is recorded in the store instead.
using System.Collections.Concurrent;

namespace QuateNor.Server.Services;

public class EpsilonPayInstruction
{
    public string InstrId { get; init; } = "";
    public Guid TaxpayerId { get; init; }
    public string OrganisationId { get; init; } = "";
    public Guid BankAccountId { get; init; }
    public string Iban { get; init; } = "";
    public decimal Amount { get; init; }
    public decimal Commission { get; init; }
    public string Name { get; init; } = "";
    public Dictionary<string, string> InputFields { get; init; } = [];
    /// <summary>Where the code went.</summary>
    public string Phone { get; init; } = "";
    public int WrongCodes { get; set; }
}

public class EpsilonPayInstructions
{
    /// <summary>Wrong codes an instruction takes; the last one cancels it.</summary>
    public const int WrongCodesAllowed = 3;

    private readonly ConcurrentDictionary<string, EpsilonPayInstruction> _pending = new();
    private int _next = 200000;

    public string NewId() => $"EPS-{DateTimeOffset.Now:yyyy}-{Interlocked.Increment(ref _next)}";

    public void Add(EpsilonPayInstruction instruction) => _pending[instruction.InstrId] = instruction;

    /// <summary>The taxpayer's pending instruction with that id, or null.</summary>
    public EpsilonPayInstruction? Get(Guid taxpayerId, string? instrId) =>
        instrId is not null && _pending.TryGetValue(instrId, out var instruction) && instruction.TaxpayerId == taxpayerId ? instruction : null;

    public void Remove(string instrId) => _pending.TryRemove(instrId, out _);
}
