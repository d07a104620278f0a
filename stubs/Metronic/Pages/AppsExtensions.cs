// Stand-in for Metronic.Pages.Apps.Extensions (the helpers of the theme's app pages: a text's colour and initials,
// a field read by name) and for Metronic.Interfaces.IData and the Metronic.Models namespace the contact list imports.
using System.Reflection;

namespace Metronic.Pages.Apps.Extensions
{
    public static class AppsExtensions
    {
        /// <summary>One of the colours, the same for the same text.</summary>
        public static string GetColor(this string text, string[] colors)
        {
            if (colors.Length == 0)
                return string.Empty;
            var sum = 0;
            foreach (var c in text ?? string.Empty)
                sum = unchecked(sum * 31 + c);
            return colors[(int)((uint)sum % (uint)colors.Length)];
        }

        /// <summary>The first letters of the first two words, upper case ("Eleni Marinou" gives "EM").</summary>
        public static string GetDoubleLetterSignature(this string text)
        {
            var words = (text ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Take(2).Select(w => char.ToUpperInvariant(w[0])));
        }

        /// <summary>The value of a public property by name (without regard to case), null when there is none.</summary>
        public static object? GetPropertyValue(this object? item, string name) =>
            item?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(item);

        /// <summary>The value of a public property by name, as T (text by ToString), default when there is none.</summary>
        public static T? GetPropertyValue<T>(this object? item, string name) => item.GetPropertyValue(name) switch
        {
            null => default,
            T value => value,
            var other when typeof(T) == typeof(string) => (T)(object)(other.ToString() ?? string.Empty),
            var other => (T)Convert.ChangeType(other, typeof(T)),
        };
    }
}

namespace Metronic.Interfaces
{
    /// <summary>An item with an Id.</summary>
    public interface IData
    {
        Guid Id { get; set; }
    }
}

namespace Metronic.Models
{
    /// <summary>The namespace of the theme's models; the models the project uses live beside their components.</summary>
    internal static class ModelsNamespace;
}
