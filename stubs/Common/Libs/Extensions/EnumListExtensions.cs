// Stand-in for Common.Libs.Extensions.EnumExtensions.ToDictionary: an enum's members as the items of a select box.
// The class is partial, since other helpers of the same class stand elsewhere.
namespace Common.Libs.Extensions;

public static partial class EnumExtensions
{
    /// <summary>Every member of the enum: its number as the key, its [Display] name (localized) or else its name as the text.</summary>
    public static Dictionary<int, string> ToDictionary<TEnum>() where TEnum : struct, Enum =>
        Enum.GetValues<TEnum>().ToDictionary(value => Convert.ToInt32(value), value => ((Enum)value).GetDisplayName());
}
