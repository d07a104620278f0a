// Stand-in for the Metronic DateDataColumn: a Datatable column showing a date in a format, or how long ago it was.
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace Metronic.Components.Forms;

public class DateDataColumn : DataColumn
{
    [Parameter] public string DateTimeFormat { get; set; } = "dd/MM/yyyy";
    /// <summary>Shows the time from now ("5 minutes ago") instead of the date.</summary>
    [Parameter] public bool HumanizeDateTime { get; set; }

    protected override string Format(object? value)
    {
        DateTimeOffset? date = value switch
        {
            DateTimeOffset d => d,
            DateTime d => new DateTimeOffset(d),
            DateOnly d => new DateTimeOffset(d.ToDateTime(TimeOnly.MinValue)),
            string s when DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) => d,
            _ => null
        };
        if (date is null)
            return base.Format(value);
        if (date.Value == default)
            return string.Empty;
        return HumanizeDateTime ? Humanize(DateTimeOffset.Now - date.Value) : date.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
    }

    private static string Humanize(TimeSpan ago)
    {
        static string Count(double value, string unit) => $"{(int)value} {unit}{((int)value == 1 ? "" : "s")} ago";
        if (ago < TimeSpan.Zero) return "just now";
        if (ago.TotalMinutes < 1) return "just now";
        if (ago.TotalHours < 1) return Count(ago.TotalMinutes, "minute");
        if (ago.TotalDays < 1) return Count(ago.TotalHours, "hour");
        if (ago.TotalDays < 30) return Count(ago.TotalDays, "day");
        if (ago.TotalDays < 365) return Count(ago.TotalDays / 30, "month");
        return Count(ago.TotalDays / 365, "year");
    }
}
