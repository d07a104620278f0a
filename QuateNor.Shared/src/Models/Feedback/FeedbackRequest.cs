/*
 * Builds a feedback payload from a name and email plus fixed product fields that have no setters.
 */
namespace QuateNor.Shared.Models.Feedback;

public class FeedbackRequest(string? name, string? email)
{
    public string? Name { get; set; } = name;
    public string? Email { get; set; } = email;

    /// <summary>
    /// Ticks of local time, read once when the instance is created.
    /// </summary>
    public long Timestamp { get; } = DateTime.Now.Ticks;

    public int ProductId { get; } = 5182;
    public string ProductName { get; } = "Demo Tax Suite";
    /// <summary>
    /// Built from the local date at creation as a four-digit year, a dot and a two-digit month.
    /// </summary>
    public string ProductVersion { get; } = DateTime.Now.ToString("yyyy.MM");
    public string SerialNumber { get; } = "000-00005-182";
    public string Class { get; } = "0";
}
