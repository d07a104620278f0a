// Stand-in for the value helpers of Common.Libs.Extensions: display names, dates and GUID checks.
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;

namespace Common.Libs.Extensions;

public static class EnumDisplayExtensions
{
    /// <summary>The [Display] name of an enum member, localized through its ResourceType; else the member's name.</summary>
    public static string GetDisplayName(this Enum value)
    {
        var display = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>();
        return display?.GetName() ?? value.ToString();
    }
}

public static class StringExtensions
{
    public static bool IsGuid(this string? value) => Guid.TryParse(value, out _);
}

public static class DateTimeExtensions
{
    public static DateTime EndOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, 1).AddMonths(1).AddDays(-1);

    public static string MonthName(this DateTime date) => CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month);

    /// <summary>A short "time ago" label for a past moment.</summary>
    public static string FormatTimeSpan(DateTime date)
    {
        var span = DateTime.Now - date;
        if (span.TotalMinutes < 1) return "just now";
        if (span.TotalHours < 1) return $"{(int)span.TotalMinutes} min";
        if (span.TotalDays < 1) return $"{(int)span.TotalHours} h";
        return $"{(int)span.TotalDays} d";
    }

    /// <summary>The date and time in the current culture, with "today" or "yesterday" in place of recent dates.</summary>
    public static string HumanizeDateTime(this DateTime date)
    {
        var time = date.ToString("t", CultureInfo.CurrentCulture);
        if (date.Date == DateTime.Today) return $"today {time}";
        if (date.Date == DateTime.Today.AddDays(-1)) return $"yesterday {time}";
        return date.ToString("g", CultureInfo.CurrentCulture);
    }
}
