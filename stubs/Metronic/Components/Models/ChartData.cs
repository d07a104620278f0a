// Stand-in for the chart models of Metronic.Components.Models: the series of a LineChart and the slices of a PieChart.
using System.Text.Json.Serialization;
using Metronic.Enums;

namespace Metronic.Components.Models;

/// <summary>One line of a LineChart: a value per column.</summary>
public class LineChartData
{
    public string? Name { get; set; }
    /// <summary>Read from JSON as a member name or a number.</summary>
    [JsonConverter(typeof(JsonStringEnumConverter<KTColor>))]
    public KTColor Color { get; set; }
    public List<decimal> Data { get; set; } = [];
}

/// <summary>One slice of a PieChart.</summary>
public class PieData
{
    public string? Name { get; set; }
    public double Data { get; set; }
    /// <summary>Read from JSON as a member name or a number.</summary>
    [JsonConverter(typeof(JsonStringEnumConverter<KTColor>))]
    public KTColor Color { get; set; }
}
