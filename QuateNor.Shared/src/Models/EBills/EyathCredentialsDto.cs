/*
 * Carries a username and password with no validation attributes, so null values pass through
 * unchecked.
 */
namespace QuateNor.Shared.Models.EBills;

public class EyathCredentialsDto
{
    public string? Username { get; set; }
    public string? Password { get; set; }
}
