/*
 * Builds HTML logo markup from an enum value's description, which supplies both the alt text and
 * the image file name. Each call emits a light-theme and a dark-theme image, and the CSS classes
 * show one of them per theme.
 */
using System.Text;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.AccServices.Enums.Supplier;
using Metronic.Extensions;
namespace QuateNor.Client.Extensions;
public static class IconFromEnumExtension
{
	/// <summary>
	/// classWidth goes into each img class attribute, ahead of the theme-visibility class.
	/// </summary>
	public static string GetProviderIconFromEnum(this SupplierCompany company,  string classWidth)
	{
		StringBuilder res = new();
		// A null description interpolates as empty, giving alt "-logo" and src
		// "/media/providers/light-theme/_logo.png".
		res.Append($"<img alt=\"{company.GetDescription()}-logo\" src=\"/media/providers/light-theme/{company.GetDescription() ?? ""}_logo.png\" class=\"{classWidth} theme-light-show\" />");
		res.Append($"<img alt=\"{company.GetDescription()}-logo\" src=\"/media/providers/dark-theme/{company.GetDescription() ?? ""}_logo.png\" class=\"{classWidth} theme-dark-show\" />");
		return res.ToString();
	}

	/// <summary>
	/// Debt types use the same providers media folders and `_logo.png` naming as suppliers.
	/// </summary>
	public static string GetDebtOrganizationIconFromEnum(this DebtType debtType, string classWidth)
	{
		StringBuilder res = new();
		res.Append($"<img alt=\"{debtType.GetDescription()}-logo\" src=\"/media/providers/light-theme/{debtType.GetDescription() ?? ""}_logo.png\" class=\"{classWidth} theme-light-show\" />");
		res.Append($"<img alt=\"{debtType.GetDescription()}-logo\" src=\"/media/providers/dark-theme/{debtType.GetDescription() ?? ""}_logo.png\" class=\"{classWidth} theme-dark-show\" />");
		return res.ToString();
	}
}
