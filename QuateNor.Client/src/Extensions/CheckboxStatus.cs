namespace QuateNor.Client.Extensions;

/// <summary>
/// The state a read-only checkbox shows.
/// </summary>
public enum CheckboxStatus
{
	Uncheck,
	Checked,
	Indeterminate,
}
