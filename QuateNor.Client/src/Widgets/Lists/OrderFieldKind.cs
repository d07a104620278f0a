/*
 * Three field kinds; Default is 0, the value an unassigned OrderFieldKind holds.
 */
namespace QuateNor.Client.Widgets.Lists
{
    public enum OrderFieldKind
    {
        Default,
        Title,
        Subtitle
    }
}
