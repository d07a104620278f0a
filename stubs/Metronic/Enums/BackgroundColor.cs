// Stand-in for Metronic.Enums.BackgroundColor.
namespace Metronic.Enums;

public enum BackgroundColor { Warning }
