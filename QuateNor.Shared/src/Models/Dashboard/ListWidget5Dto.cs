/*
 * Holds one list row: an id, three optional text fields and a payroll flag.
 */
namespace QuateNor.Shared.Models.Dashboard;

public class ListWidget5Dto
{
    public Guid Id { get; set; }
    public string? Label { get; set; }
    public string? Title { get; set; }
    public string? Subtitle { get; set; }
    public bool IsPayroll { get; set; }
}
