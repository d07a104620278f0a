// Stand-in for the Metronic data table options: order, column search, row grouping and scroller settings.
using Metronic.Enums;

namespace Metronic.Components.Forms;

/// <summary>An initial order: the index of a column (hidden columns count) and its direction.</summary>
public class OrderOptions
{
    public int ColumnIndex { get; set; }
    public OrderKind Direction { get; set; }

    /// <summary>Desc and DESC order downwards; Asc and asc upwards.</summary>
    public bool Descending => Direction.ToString().Equals("desc", StringComparison.OrdinalIgnoreCase);
}

/// <summary>A column's initial search: sent as a filter under the column's data name until the table is searched again.</summary>
public class SearchOptions
{
    public string? Search { get; set; }
}

/// <summary>Rows are grouped by the values of these fields; each group starts with a header row of the given classes.</summary>
public class GroupOptions
{
    public string[] DataSrc { get; set; } = [];
    public string? ClassName { get; set; }
}

/// <summary>Scroller settings: with a scroller the table shows all its rows in one scrolling list.</summary>
public class ScrollerOptions
{
    public int RowHeight { get; set; }
    public int DisplayBuffer { get; set; }
}
