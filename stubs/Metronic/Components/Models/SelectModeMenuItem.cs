// Stand-in for Metronic.Components.Models.SelectModeMenuItem: one mode of a SelectModeMenu.
namespace Metronic.Components.Models;

public class SelectModeMenuItem
{
    public string Mode { get; set; } = string.Empty;
    public string? Title { get; set; }
}
