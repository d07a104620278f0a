/*
 * Holds one employee list row: name, Tin, birth date, branch number, speciality, status and hire
 * and fire dates.
 */
using QuateNor.Shared.Enums;

namespace QuateNor.Shared.Models.Payroll;

public class EmployeeListDto
{
    public Guid Id { get; set; }
    public string? FullName { get; set; }
    public string? Tin { get; set; }
    public DateTimeOffset? DateOfBirth { get; set; }
    /// <summary>
    /// Not nullable, so it reads 0 when unset.
    /// </summary>
    public int BranchNumber { get; set; }
    public string? Speciality { get; set; }
    public EmployeeStatus Status { get; set; }
    public DateTimeOffset? HireDate { get; set; }
    public DateTimeOffset? FireDate { get; set; }
}
