/*
 * Names the twelve months with values equal to their calendar numbers. Display names come from
 * GlobalResources in Common.Localization, not from LocalResources as in the other enums.
 */
using Common.Localization;
using System.ComponentModel.DataAnnotations;

namespace QuateNor.Shared.Enums
{
    /// <summary>
    /// Because values match calendar numbering, a DateTime.Month value casts directly:
    /// (MonthPeriod)3 is March. Casting the other way gives 3 back.
    /// </summary>
    public enum MonthPeriod
    {
        [Display(Name = nameof(GlobalResources.sJanuary), ResourceType = typeof(GlobalResources))]
        January = 1,
        [Display(Name = nameof(GlobalResources.sFebruary), ResourceType = typeof(GlobalResources))]
        February = 2,
        [Display(Name = nameof(GlobalResources.sMarch), ResourceType = typeof(GlobalResources))]
        March = 3,
        [Display(Name = nameof(GlobalResources.sApril), ResourceType = typeof(GlobalResources))]
        April = 4,
        [Display(Name = nameof(GlobalResources.sMay), ResourceType = typeof(GlobalResources))]
        May = 5,
        [Display(Name = nameof(GlobalResources.sJune), ResourceType = typeof(GlobalResources))]
        June = 6,
        [Display(Name = nameof(GlobalResources.sJuly), ResourceType = typeof(GlobalResources))]
        July = 7,
        [Display(Name = nameof(GlobalResources.sAugust), ResourceType = typeof(GlobalResources))]
        August = 8,
        [Display(Name = nameof(GlobalResources.sSeptember), ResourceType = typeof(GlobalResources))]
        September = 9,
        [Display(Name = nameof(GlobalResources.sOctober), ResourceType = typeof(GlobalResources))]
        October = 10,
        [Display(Name = nameof(GlobalResources.sNovember), ResourceType = typeof(GlobalResources))]
        November = 11,
        [Display(Name = nameof(GlobalResources.sDecember), ResourceType = typeof(GlobalResources))]
        December = 12
    }
}
