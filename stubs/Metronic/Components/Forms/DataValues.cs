// Part of the stand-in for the Metronic data components: reading, showing, comparing and matching an item's fields.
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;

namespace Metronic.Components.Forms;

internal static class DataValues
{
    private static readonly ConcurrentDictionary<(Type, string), PropertyInfo?> Properties = new();

    /// <summary>The value of a property path ("Name", "Address.City"); names are matched without regard to case.</summary>
    public static object? Get(object? item, string? path)
    {
        if (item is null || string.IsNullOrEmpty(path))
            return null;
        object? current = item;
        foreach (var name in path.Split('.'))
        {
            if (current is null)
                return null;
            var property = Property(current.GetType(), name);
            if (property is null)
                return null;
            current = property.GetValue(current);
        }
        return current;
    }

    /// <summary>True when the type has the property path.</summary>
    public static bool Has(Type type, string path)
    {
        foreach (var name in path.Split('.'))
        {
            var property = Property(type, name);
            if (property is null)
                return false;
            type = property.PropertyType;
        }
        return true;
    }

    private static PropertyInfo? Property(Type type, string name) =>
        Properties.GetOrAdd((type, name), key => key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));

    /// <summary>A value as the user reads it: an enum by its display name, numbers and dates in the current culture.</summary>
    public static string Text(object? value) => value switch
    {
        null => string.Empty,
        string s => s,
        Enum e => DisplayName(e),
        IFormattable f => f.ToString(null, CultureInfo.CurrentCulture),
        _ => value.ToString() ?? string.Empty
    };

    /// <summary>A value as a key: an enum by its number, everything else in the invariant culture.</summary>
    public static string Key(object? value) => value switch
    {
        null => string.Empty,
        string s => s,
        Enum e => Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
        bool b => b ? "true" : "false",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? string.Empty
    };

    /// <summary>The [Display] name of an enum member if it has one, else the member's name.</summary>
    public static string DisplayName(Enum value)
    {
        var name = value.ToString();
        var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
        return field?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;
    }

    /// <summary>Orders two values: nulls first, then by their own order, numbers by value, the rest by their text.</summary>
    public static int Compare(object? a, object? b)
    {
        if (a is null || b is null)
            return a is null ? (b is null ? 0 : -1) : 1;
        if (a.GetType() == b.GetType() && a is IComparable comparable)
            return comparable.CompareTo(b);
        if (IsNumber(a) && IsNumber(b))
            return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
        return string.Compare(Text(a), Text(b), StringComparison.CurrentCultureIgnoreCase);
    }

    private static bool IsNumber(object value) => value is byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal;

    /// <summary>True when the value (or one of its elements) equals the wanted text as a key, as text or by enum name.</summary>
    public static bool Matches(object? value, string wanted)
    {
        if (value is IEnumerable list and not string)
            return list.Cast<object?>().Any(element => Matches(element, wanted));
        return Key(value).Equals(wanted, StringComparison.OrdinalIgnoreCase)
            || Text(value).Equals(wanted, StringComparison.OrdinalIgnoreCase)
            || (value is Enum e && e.ToString().Equals(wanted, StringComparison.OrdinalIgnoreCase))
            || (value is bool b && wanted == (b ? "1" : "0"));
    }

    /// <summary>
    /// Puts a filter into flat string form: a text stays as it is, a list becomes its keys joined by "|", a dictionary
    /// (a grouped selection) gives one entry per group, any other value its key. Empty values are left out.
    /// </summary>
    public static void Flatten(string key, object? value, IDictionary<string, string?> into)
    {
        switch (value)
        {
            case null:
                return;
            case string text:
                if (text.Length > 0)
                    into[key] = text;
                return;
            case IDictionary groups:
                foreach (DictionaryEntry entry in groups)
                    Flatten(entry.Key.ToString() ?? key, entry.Value, into);
                return;
            case IEnumerable list:
                var joined = string.Join('|', list.Cast<object?>().Select(Key).Where(k => k.Length > 0));
                if (joined.Length > 0)
                    into[key] = joined;
                return;
            default:
                into[key] = Key(value);
                return;
        }
    }

    /// <summary>"DueDate" → "dueDate": the name a column's field goes by in the filters.</summary>
    public static string CamelCase(string name) => name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name[1..];
}
