// Stand-in for Common.Libs.Consts.Languages: the languages the products offer.
using System.Globalization;

namespace Common.Libs.Consts;

public record Language(string Name, CultureInfo Culture);

public static class Languages
{
    public static readonly Language Greek = new("Ελληνικά", new CultureInfo("el-GR"));

    public static readonly Language English = new("English", new CultureInfo("en-US"));
}
