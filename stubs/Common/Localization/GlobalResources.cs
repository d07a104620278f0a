// Stand-in for Common.Localization.GlobalResources: the strings shared by the products, read from GlobalResources.resx.
using System.Globalization;
using System.Resources;

namespace Common.Localization;

public static class GlobalResources
{
    public static ResourceManager ResourceManager { get; } = new("Common.Localization.GlobalResources", typeof(GlobalResources).Assembly);

    public static CultureInfo? Culture { get; set; }

    public static string s1stTrimester => ResourceManager.GetString(nameof(s1stTrimester), Culture)!;
    public static string s2ndTrimester => ResourceManager.GetString(nameof(s2ndTrimester), Culture)!;
    public static string s3rdTrimester => ResourceManager.GetString(nameof(s3rdTrimester), Culture)!;
    public static string s4thTrimester => ResourceManager.GetString(nameof(s4thTrimester), Culture)!;
    public static string sApril => ResourceManager.GetString(nameof(sApril), Culture)!;
    public static string sAugust => ResourceManager.GetString(nameof(sAugust), Culture)!;
    public static string sCancel => ResourceManager.GetString(nameof(sCancel), Culture)!;
    public static string sClose => ResourceManager.GetString(nameof(sClose), Culture)!;
    public static string sDate => ResourceManager.GetString(nameof(sDate), Culture)!;
    public static string sDecember => ResourceManager.GetString(nameof(sDecember), Culture)!;
    public static string sError => ResourceManager.GetString(nameof(sError), Culture)!;
    public static string sFebruary => ResourceManager.GetString(nameof(sFebruary), Culture)!;
    public static string sFilter => ResourceManager.GetString(nameof(sFilter), Culture)!;
    public static string sJanuary => ResourceManager.GetString(nameof(sJanuary), Culture)!;
    public static string sJuly => ResourceManager.GetString(nameof(sJuly), Culture)!;
    public static string sJune => ResourceManager.GetString(nameof(sJune), Culture)!;
    public static string sLogout => ResourceManager.GetString(nameof(sLogout), Culture)!;
    public static string sMarch => ResourceManager.GetString(nameof(sMarch), Culture)!;
    public static string sMay => ResourceManager.GetString(nameof(sMay), Culture)!;
    public static string sMonth => ResourceManager.GetString(nameof(sMonth), Culture)!;
    public static string sNever => ResourceManager.GetString(nameof(sNever), Culture)!;
    public static string sNovember => ResourceManager.GetString(nameof(sNovember), Culture)!;
    public static string sOctober => ResourceManager.GetString(nameof(sOctober), Culture)!;
    public static string sOk => ResourceManager.GetString(nameof(sOk), Culture)!;
    public static string sSave => ResourceManager.GetString(nameof(sSave), Culture)!;
    public static string sSearch => ResourceManager.GetString(nameof(sSearch), Culture)!;
    public static string sSeptember => ResourceManager.GetString(nameof(sSeptember), Culture)!;
    public static string sSessionExpired => ResourceManager.GetString(nameof(sSessionExpired), Culture)!;
    public static string sSubmit => ResourceManager.GetString(nameof(sSubmit), Culture)!;
    public static string sSupport => ResourceManager.GetString(nameof(sSupport), Culture)!;
    public static string sTermsAndConditions => ResourceManager.GetString(nameof(sTermsAndConditions), Culture)!;
    public static string sTrimester => ResourceManager.GetString(nameof(sTrimester), Culture)!;
    public static string sYear => ResourceManager.GetString(nameof(sYear), Culture)!;
}
