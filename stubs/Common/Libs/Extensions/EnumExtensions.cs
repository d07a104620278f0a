// Stand-in for Common.Libs.Extensions.EnumExtensions: display names of enum members, typed by their enum.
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

    /// <summary>The members of an enum as number → display name.</summary>
    public static Dictionary<int, string> ToDictionary<TEnum>() where TEnum : struct, Enum =>
        Enum.GetValues<TEnum>().ToDictionary(v => Convert.ToInt32(v), v => v.GetDisplayName());
}
