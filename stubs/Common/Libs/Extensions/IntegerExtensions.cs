// Stand-in for Common.Libs.Extensions.IntegerExtensions: a month or trimester number as its name.
using Common.Localization;

namespace Common.Libs.Extensions;

public static class IntegerExtensions
{
    /// <summary>1-12 as the month's name; any other number as itself.</summary>
    public static string ToMonthString(this int month) => month switch
    {
        1 => GlobalResources.sJanuary,
        2 => GlobalResources.sFebruary,
        3 => GlobalResources.sMarch,
        4 => GlobalResources.sApril,
        5 => GlobalResources.sMay,
        6 => GlobalResources.sJune,
        7 => GlobalResources.sJuly,
        8 => GlobalResources.sAugust,
        9 => GlobalResources.sSeptember,
        10 => GlobalResources.sOctober,
        11 => GlobalResources.sNovember,
        12 => GlobalResources.sDecember,
        _ => month.ToString(),
    };

    /// <summary>1-4 as the trimester's name; any other number as itself.</summary>
    public static string ToTrimesterString(this int trimester) => trimester switch
    {
        1 => GlobalResources.s1stTrimester,
        2 => GlobalResources.s2ndTrimester,
        3 => GlobalResources.s3rdTrimester,
        4 => GlobalResources.s4thTrimester,
        _ => trimester.ToString(),
    };
}
