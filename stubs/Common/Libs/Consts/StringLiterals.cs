// Stand-in for Common.Libs.Consts.StringLiterals: the date and time formats the products write on one line, the time of
// day with the culture's letters (AM/PM, πμ/μμ).
namespace Common.Libs.Consts;

public static class StringLiterals
{
    public const string LatinDateTimeLineLettersFormat = "dd/MM/yyyy hh:mm tt";

    public const string GreekDateTimeLineLettersFormat = "dd/MM/yyyy hh:mm tt";
}
