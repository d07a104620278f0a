// Stand-in for Common.Libs.Models.DatatableBaseResult: the server's answer to a DataTablePostDto, one page of rows.
namespace Common.Libs.Models;

public class DatatableBaseResult
{
    /// <summary>The Draw number of the post this answers.</summary>
    public int Draw { get; set; }

    /// <summary>The number of rows before the search and filters.</summary>
    public int RecordsTotal { get; set; }

    /// <summary>The number of rows after the search and filters (all pages).</summary>
    public int RecordsFiltered { get; set; }

    /// <summary>The rows of the page: a list on the server, a JSON array (JsonElement) once read back.</summary>
    public object? Data { get; set; }
}
