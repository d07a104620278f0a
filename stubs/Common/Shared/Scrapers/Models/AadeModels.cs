// Stand-in for the Common.Shared.Scrapers models of what AADE lists for a taxpayer: its business activities.
namespace Common.Shared.Scrapers.Models.Aade;

/// <summary>A business activity (KAD code): code, description, kind ("Main" / "Secondary"), start and end (null while active).</summary>
public class BusinessActivity
{
    public string Kwdikos { get; set; } = string.Empty;
    public string Drasthriothta { get; set; } = string.Empty;
    public string EidosText { get; set; } = string.Empty;
    public DateTime? HmEnarxhs { get; set; }
    public DateTime? HmDiakophs { get; set; }
}
