// Stand-in for Metronic.Extensions.EnumExtensions: the one rule that turns an enum member into a CSS class.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text;

namespace Metronic.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The member's [Description] if it has one; else its name in kebab case ("Mb5" → "mb-5", "W_100" → "w-100",
    /// "FlexStack" → "flex-stack"). A value that names no member gives no class.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
        if (field is null)
            return string.Empty;
        if (field.GetCustomAttribute<DescriptionAttribute>() is { } description)
            return description.Description;

        var css = new StringBuilder();
        char previous = '-';
        foreach (var c in field.Name)
        {
            var next = c == '_' ? '-' : c;
            if ((char.IsUpper(next) && (char.IsLower(previous) || char.IsDigit(previous))) || (char.IsDigit(next) && char.IsLetter(previous)))
                css.Append('-');
            if (next != '-' || previous != '-')
                css.Append(char.ToLowerInvariant(next));
            previous = css.Length > 0 ? css[^1] : '-';
        }
        return css.ToString().Trim('-');
    }

    /// <summary>The CSS classes of a list of members, then the extra classes, space-separated.</summary>
    public static string ToCss(this IEnumerable<Enum>? values, params string?[] extra) =>
        string.Join(' ', (values ?? []).Select(GetDescription).Concat(extra).Where(c => !string.IsNullOrWhiteSpace(c)));
}
