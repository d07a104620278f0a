// Part of the stand-in for Common.Libs.Models.DataTablePostDto: its DataTables-style reading. In this stand-in a
// column's search travels as the filter under the column's data name, and the table's search as its text; Columns and
// Search.Value read them the way the real post's columns[].search.value and search.value are read.
namespace Common.Libs.Models;

/// <summary>A searched column of a post: its data name and its search.</summary>
public class DataTableColumn
{
    public string Data { get; init; } = "";
    public DataTableSearch Search { get; init; } = new();
}

public class DataTableSearch
{
    public string? Value { get; init; }
}

public static class DataTablePostDtoColumns
{
    extension(DataTablePostDto post)
    {
        /// <summary>One column per filter of the post, named by the filter's key, its search value the filter's value.</summary>
        public IEnumerable<DataTableColumn> Columns =>
            post.Filters.Select(filter => new DataTableColumn { Data = filter.Key, Search = new DataTableSearch { Value = filter.Value } });
    }

    extension(string? search)
    {
        /// <summary>The search text of a post (its Search), read as the real post's search.value.</summary>
        public string? Value => search;
    }
}
