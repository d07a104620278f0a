// Part of the stand-in for Metronic.Enums: the bullet style the project uses (a member becomes a CSS class by the one rule).
namespace Metronic.Enums;

public enum BulletBasic
{
    BulletDot
}
