// Server stand-in: how the table endpoints answer a posted DataTablePostDto: ordered, then one page.
using System.Reflection;
using Common.Libs.Models;

namespace QuateNor.Server.Endpoints;

public static class DataTables
{
    /// <summary>
    /// Orders the rows by the posted columns (field names; unknown ones are skipped), else by the default key, and
    /// answers the page asked for (a Length of -1 asks for every row from Start). Ordering is stable.
    /// </summary>
    public static DatatableBaseResult Page<T>(DataTablePostDto post, int total, IEnumerable<T> rows,
        Func<T, object?>? defaultOrder = null, bool defaultDescending = false)
    {
        IOrderedEnumerable<T>? ordered = null;
        foreach (var order in post.Order)
        {
            var property = typeof(T).GetProperty(order.Column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property is null)
                continue;
            Func<T, object?> key = row => property.GetValue(row);
            ordered = ordered is null
                ? (order.Descending ? rows.OrderByDescending(key, Comparer) : rows.OrderBy(key, Comparer))
                : (order.Descending ? ordered.ThenByDescending(key, Comparer) : ordered.ThenBy(key, Comparer));
        }
        if (ordered is null && defaultOrder is not null)
            ordered = defaultDescending ? rows.OrderByDescending(defaultOrder, Comparer) : rows.OrderBy(defaultOrder, Comparer);
        var list = (ordered ?? rows).ToList();
        var start = Math.Max(post.Start, 0);
        var page = post.Length < 0 ? list.Skip(start) : list.Skip(start).Take(post.Length);
        return new DatatableBaseResult { Draw = post.Draw, RecordsTotal = total, RecordsFiltered = list.Count, Data = page.ToList() };
    }

    /// <summary>Texts in the culture's order, case aside; nulls first.</summary>
    private static readonly Comparer<object?> Comparer = Comparer<object?>.Create((a, b) => (a, b) switch
    {
        (null, null) => 0,
        (null, _) => -1,
        (_, null) => 1,
        (string x, string y) => string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase),
        (IComparable x, _) => x.CompareTo(b),
        _ => 0,
    });
}
