/*
 * Renders a CheckboxStatus as HTML for a disabled checkbox that the user cannot change.
 */
namespace QuateNor.Client.Extensions;
public static class CheckboxFromEnumExtension
{
	public static string GetCheckboxFromEnum(this CheckboxStatus status, string name, string? extraClasses = null)
	{
		// Only CheckboxStatus.Checked adds the checked attribute. The name is built into the
		// element id, and a null extraClasses leaves nothing after form-check.
		return $"<div class=\"form-check {extraClasses}\"> <input class=\"form-check-input\" type=\"checkbox\" value=\"\" id=\"checkbox_id_{name}\" {(status == CheckboxStatus.Checked ? "checked=\"checked\"" : "")} disabled /></div>";
	}
}
