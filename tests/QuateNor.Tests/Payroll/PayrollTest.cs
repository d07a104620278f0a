using AngleSharp.Dom;
using Bunit;
using QuateNor.Client;
using QuateNor.Server.Endpoints;
using QuateNor.Server.Store;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Payroll;

/// <summary>The payroll pages of the main user, and what their tests look for on screen and in the store.</summary>
public abstract class PayrollTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    protected IRenderedComponent<App> StartSignedIn(string route)
    {
        SignIn(ActiveTaxpayer);
        return Start(route);
    }

    /// <summary>Finds the element whose text holds the text, then clicks it, once it is there.</summary>
    protected static void Click(IRenderedComponent<App> app, string selector, string text) =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    /// <summary>The texts of a column of the data table's rows (the first table when there are several).</summary>
    protected static List<string> Column(IRenderedComponent<App> app, int index, string table = ".dataTable") =>
        app.Find(table).QuerySelectorAll("tbody tr[data-id]").Select(r => r.QuerySelectorAll("td")[index].TextContent.Trim()).ToList();

    protected static string Info(IRenderedComponent<App> app) => app.Find(".dataTables_info").TextContent;

    /// <summary>Waits until the employee view has made its first selection: that employee, and the status select enabled.</summary>
    protected static void WaitForSelection(IRenderedComponent<App> app, string name) => app.WaitForAssertion(() =>
    {
        Assert.Equal(name, app.Find(".col-xl-4 tbody tr.selected span.fs-6").TextContent.Trim());
        Assert.Equal("false", app.Find("#kt_app_toolbar .select2-selection").GetAttribute("aria-disabled"));
    }, Wait);

    /// <summary>Picks an item of the select box at that position in the open filter menu.</summary>
    protected static void Pick(IRenderedComponent<App> app, int select, string item)
    {
        app.WaitForAssertion(() => app.FindAll(".menu-sub-dropdown.show .select2-selection")[select].Click(), Wait);
        Click(app, ".select2-results__option", item);
    }

    /// <summary>Clears the select box at that position in the open filter menu.</summary>
    protected static void Clear(IRenderedComponent<App> app, int select) =>
        app.WaitForAssertion(() => app.FindAll(".menu-sub-dropdown.show .select2-container")[select].QuerySelector(".select2-selection__clear")!.Click(), Wait);

    /// <summary>The main user's employees' names, of one status, by name.</summary>
    protected List<string> Employees(bool active, Func<Employee, bool>? where = null) => Store.Read(d => d.Employees
        .Where(e => e.TaxpayerId == ActiveTaxpayer && (PayrollEndpoints.StatusOf(e) == QuateNor.Shared.Enums.EmployeeStatus.Active) == active && (where?.Invoke(e) ?? true))
        .Select(e => e.FullName).Order(StringComparer.CurrentCultureIgnoreCase).ToList());
}
