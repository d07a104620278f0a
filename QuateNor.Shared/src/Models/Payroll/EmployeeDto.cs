/*
 * Holds the full record of one employee: identity, family, contact, education, work terms, digital
 * work-time settings, status and payroll receipts. Nullable members mean a value may be absent,
 * while the non-nullable enums and counts read their defaults when unset.
 */
using Common.Shared.Scrapers.Enums.Ergani;
using QuateNor.Shared.Enums;

namespace QuateNor.Shared.Models.Payroll;

public class EmployeeDto
{
    /// <summary>
    /// Nullable, unlike EmployeeListDto.Id, so an instance can carry no id.
    /// </summary>
    public Guid? Id { get; set; }
    public string? FullName { get; set; }
    public string? Tin { get; set; }
    public string? AMKA { get; set; }
    public DateTimeOffset? DateOfBirth { get; set; }
    /// <summary>
    /// Nullable here but a plain int in EmployeeListDto, so copying across needs a value for null.
    /// </summary>
    public int? BranchNumber { get; set; }
    /// <summary>
    /// Gender, MaritalStatus, NumberOfChildren and Status are not nullable, so an unset instance
    /// reports their default values rather than absence.
    /// </summary>
    public Gender Gender { get; set; }
    public string? IdentityType { get; set; }
    public string? IdentityNumber { get; set; }
    public string? IssuingAuthority { get; set; }
    public DateTimeOffset? IssueDateIdentity { get; set; }
    public DateTimeOffset? ExpirationIdentityDate { get; set; }
    public string? FathersLastName { get; set; }
    public string? FathersFirstName { get; set; }
    public string? MothersLastName { get; set; }
    public string? MothersFirstName { get; set; }
    public string? Address { get; set; }
    public string? ZipCode { get; set; }
    public string? Kallikratis { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public bool IsEmailOfficial { get; set; }
    public string? PlaceOfBirth { get; set; }
    public ErganiMaritalStatus MaritalStatus { get; set; }
    public int NumberOfChildren { get; set; }
    public string? TaxOffice { get; set; }
    public string? MainInsuranceOrganization { get; set; }
    public string? Nationality { get; set; }
    public string? AMA { get; set; }
    public string? EducationLevel { get; set; }
    public string? Specialty { get; set; }
    public CharacterizationType? Characterization { get; set; }
    public ResponsiblePositionType? ResponsiblePosition { get; set; }
    /// <summary>
    /// Work and break hours are kept as text beside the numeric WeekHours and BreakMinutes; nothing
    /// here converts between them.
    /// </summary>
    public string? WorkHours { get; set; }
    public string? BreakHours { get; set; }

    public WorkRelationshipType? WorkRelationship { get; set; }
    public WorkType? WorkType { get; set; }

    public DateTimeOffset? HireDate { get; set; }
    public DateTimeOffset? FireDate { get; set; }
    public double? WeekHours { get; set; }
    public string? Step { get; set; }
    public string? OAEDProgramm { get; set; }
    public WeekDays? WeekDays { get; set; }
    public SpecialCaseType? SpecialCase { get; set; }
    public DateTimeOffset? OAEDAnnouncementDate { get; set; }
    public int? ExperienceYears { get; set; }
    /// <summary>
    /// These nullable bools have three states, with null meaning no value was given.
    /// </summary>
    public bool? HasDigitalWorkTime { get; set; }
    public double? WeekFullTimeHours { get; set; }
    public double? BreakMinutes { get; set; }
    public bool? HasBreakWithinWorkTime { get; set; }
    public bool? HasDigitalWorkCard { get; set; }
    public int? FlexibleAttendance { get; set; }
    public DateTimeOffset? DigitalLastUpdate { get; set; }
    public EmployeeStatus Status { get; set; }
    /// <summary>
    /// Null unless receipts are supplied; each entry is a ReceiptDto.
    /// </summary>
    public IEnumerable<ReceiptDto>? Receipts { get; set; }
}
