// Stand-in for helpers of Common.Libs.Extensions: a byte count as text, an exception's root.
using System.Globalization;

namespace Common.Libs.Extensions;

public static class StorageExtensions
{
    private static readonly string[] Units = ["B", "KB", "MB", "GB", "TB", "PB"];

    /// <summary>A byte count in the largest binary unit it fills, with up to two decimals: 1536 → "1.5 KB".</summary>
    public static string ToStorageString(this long bytes)
    {
        double value = bytes;
        var unit = 0;
        while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return $"{value.ToString("0.##", CultureInfo.CurrentCulture)} {Units[unit]}";
    }
}

public static class ExceptionExtensions
{
    /// <summary>The innermost exception of the chain of inner exceptions.</summary>
    public static Exception GetRootException(this Exception exception)
    {
        while (exception.InnerException is not null)
            exception = exception.InnerException;
        return exception;
    }
}
