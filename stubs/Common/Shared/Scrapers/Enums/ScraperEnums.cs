// Stand-in for the Common.Shared.Scrapers enums: the kinds of values the scrapers of the offices and suppliers read.
namespace Common.Shared.Scrapers.Enums
{
    public enum ContractType
    {
        Unknown, Electricity, Gas, Water, Phone, InternetServices, Cable, Oil, GarbageCollection, Insurance, LocalAuthoritiesArnona
    }
}

namespace Common.Shared.Scrapers.Enums.Statements
{
    public enum PeriodKindEnum { None, Initial, Amending }

    public enum PeriodTypeEnum { None, Late }

    public enum StatementTaxPeriodType { Month, Trimester, Year }

    public enum StatementPeriodDetailStatusEnum { None, Submitted, Cleared, Issued }

    public enum StatementPeriodDetailXPMEnum { None, NoPayment, PartialPayment, TotalPayment, Install }
}

namespace Common.Shared.Scrapers.Enums.Zenith
{
    /// <summary>A bill as issued: regular, estimated (on account) or a settlement (clearing).</summary>
    public enum BillType { Regular, Estimated, Settlement }
}

namespace Common.Shared.Scrapers.Enums.Keao
{
    public enum RegulatedStatus { Pending = 1, Open = 2, OnRegulation = 3, Paid = 4, Lost = 5 }
}

namespace Common.Shared.Scrapers.Enums.UserInfo
{
    /// <summary>As AADE's registry of natural persons reads it; Unknown when it reads none.</summary>
    public enum MaritalStatus { Unknown, Single, Married, Divorced, Widowed }
}

namespace Common.Shared.Scrapers.Enums.Ergani
{
    using System.ComponentModel.DataAnnotations;

    public enum Gender { Male, Female }

    public enum ErganiMaritalStatus { Single, Married }

    public enum CharacterizationType { Employee, Worker }

    public enum ResponsiblePositionType { }

    public enum WorkRelationshipType
    {
        [Display(Name = "Full time")] FullTime,
        [Display(Name = "Part time")] PartTime
    }

    public enum WorkType { Permanent, Seasonal }

    public enum WeekDays
    {
        [Display(Name = "Monday to Friday")] MonToFri,
        [Display(Name = "Monday to Saturday")] MonToSat
    }

    public enum SpecialCaseType { }
}
