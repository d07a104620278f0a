// Stand-in for Metronic.Layout.Models and Metronic.Layout.Helpers: breadcrumbs and the theme's body helpers.
using Metronic.Enums;
using Metronic.Keenthemes.Libs;

namespace Metronic.Layout.Models
{
    public class BreadcrumbItem
    {
        public string Title { get; set; } = string.Empty;
        public string? Url { get; set; }
        public TextColor? HoverColor { get; set; }
        public TextColor Color { get; set; }
    }
}

namespace Metronic.Layout.Helpers
{
    public interface IKTThemeHelpers
    {
        void addBodyAttribute(string name, string value);
    }

    public class KTThemeHelpers(IKTJSRuntime js) : IKTThemeHelpers
    {
        public void addBodyAttribute(string name, string value) => js.InvokeVoid("document.body.setAttribute", name, value);
    }
}
