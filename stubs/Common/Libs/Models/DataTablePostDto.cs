// Stand-in for Common.Libs.Models.DataTablePostDto: what a server-side data table posts for one page of rows.
namespace Common.Libs.Models;

public class DataTablePostDto
{
    public int Draw { get; set; }
    public int Start { get; set; }
    public int Length { get; set; } = 10;
    public string? Search { get; set; }
    public List<DataTableOrder> Order { get; set; } = [];
    public Dictionary<string, string?> Filters { get; set; } = [];
}

public class DataTableOrder
{
    public string Column { get; set; } = "";
    public bool Descending { get; set; }
}
