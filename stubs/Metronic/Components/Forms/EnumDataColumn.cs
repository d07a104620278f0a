// Stand-in for the Metronic EnumDataColumn: an enum field shown by its display name, as a badge when a colour is given.
using System.Globalization;

namespace Metronic.Components.Forms;

public class EnumDataColumn<TEnum> : DataColumn where TEnum : struct, Enum
{
    protected override string Format(object? value)
    {
        object? member = value switch
        {
            null => null,
            TEnum e => e,
            string s => Enum.TryParse<TEnum>(s, true, out var parsed) ? parsed : null,
            Enum or byte or sbyte or short or ushort or int or uint or long or ulong =>
                Enum.ToObject(typeof(TEnum), Convert.ToInt64(value, CultureInfo.InvariantCulture)),
            _ => null
        };
        return member is Enum e2 ? DataValues.DisplayName(e2) : base.Format(value);
    }
}
