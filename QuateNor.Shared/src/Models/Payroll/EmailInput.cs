/*
 * Pairs an Afm value with an email address, both nullable.
 */
namespace QuateNor.Shared.Models.Payroll;

public class EmailInput
{
    public string? Afm { get; set; }
    public string? Email { get; set; }
}
