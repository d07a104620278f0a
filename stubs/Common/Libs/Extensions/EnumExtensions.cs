// Stand-in for Common.Libs.Extensions.EnumExtensions: the display name of an enum member, typed by its enum.
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Common.Libs.Extensions;

public static class EnumExtensions
{
    /// <summary>The member's [Display] name, localized through its ResourceType; else the member's name.</summary>
    public static string GetDisplayName<T>(this T value) where T : struct, Enum
    {
        var display = typeof(T).GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static)?.GetCustomAttribute<DisplayAttribute>();
        return display?.GetName() ?? value.ToString();
    }
}
