// The client's own resources (ClientResources.resx): the office logos the obligations card draws as inline SVG, one for
// the dark theme and one for the light. The theme's art is not part of the project, so each logo is a blank placeholder.
using System.Globalization;
using System.Resources;

namespace QuateNor.Client;

public class ClientResources
{
    private static ResourceManager? _resourceManager;

    internal ClientResources()
    {
    }

    /// <summary>The resources of ClientResources.resx, embedded in the client's assembly.</summary>
    public static ResourceManager ResourceManager => _resourceManager ??= new ResourceManager("QuateNor.Client.ClientResources", typeof(ClientResources).Assembly);

    public static CultureInfo? Culture { get; set; }

    public static string AADE_DARK => ResourceManager.GetString(nameof(AADE_DARK), Culture)!;
    public static string AADE_LIGHT => ResourceManager.GetString(nameof(AADE_LIGHT), Culture)!;
    public static string EFKA_DARK => ResourceManager.GetString(nameof(EFKA_DARK), Culture)!;
    public static string EFKA_LIGHT => ResourceManager.GetString(nameof(EFKA_LIGHT), Culture)!;
}
