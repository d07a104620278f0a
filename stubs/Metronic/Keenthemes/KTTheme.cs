// Stand-in for Metronic.Keenthemes.Libs.IKTTheme: asset paths and icons of the theme. The theme's art is not
// part of the stand-in, so icons are empty placeholders with the requested classes.
using System.Resources;
using Metronic.Enums;
using Microsoft.JSInterop;

namespace Metronic.Keenthemes.Libs;

public interface IKTTheme
{
    string GetAssetPath(string path);
    string GetSvgIcon(string path, string classNames);
    string GetSvgIcon(ResourceManager resources, string name, string classNames);
    string GetIcon(string name, string classNames, string extra = "");
    /// <summary>The theme mode the page shows now.</summary>
    ThemeMode GetMode();
}

public class KTTheme : IKTTheme
{
    private readonly IJSRuntime? _js;

    public KTTheme() { }

    public KTTheme(IJSRuntime js) => _js = js;

    public ThemeMode GetMode() =>
        _js is IJSInProcessRuntime inProcess && inProcess.Invoke<string?>("KTThemeMode.getMode") == "dark" ? ThemeMode.Dark : ThemeMode.Light;

    public string GetAssetPath(string path) => "/" + path.TrimStart('/');

    public string GetSvgIcon(string path, string classNames) =>
        $"<span class=\"svg-icon {classNames}\" data-icon=\"{Path.GetFileNameWithoutExtension(path)}\"></span>";

    public string GetSvgIcon(ResourceManager resources, string name, string classNames) =>
        $"<span class=\"svg-icon {classNames}\">{resources.GetString(name)}</span>";

    public string GetIcon(string name, string classNames, string extra = "") =>
        $"<i class=\"ki-duotone ki-{name} {classNames} {extra}\"></i>";
}
