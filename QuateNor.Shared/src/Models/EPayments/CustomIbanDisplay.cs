/*
 * Holds a key, a value and a secondary value for display, all nullable.
 */
namespace QuateNor.Shared.Models.EPayments;

public class CustomIbanDisplay
{
    public string? Key { get; set; }
    public string? Value { get; set; }
    public string? SubValue { get; set; }
}
