/*
 * Builds the application sidebar by writing the render tree by hand. A layout component, given two
 * logo paths, wraps a menu and a footer, and each of those is filled by a private builder method
 * passed in as a RenderFragment. The menu is one top-level link followed by collapsible groups
 * that AddMenuGroup creates from (text, link) pairs. The footer holds a link whose click calls the
 * global LiveChatWidget object, which the LiveChat component's script creates. The framework sets
 * the injected JS runtime and theme service before the first render, and both the footer icon and
 * the click handler use them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Metronic.Components.Containers;
using Metronic.Enums;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Layout.Sidebar;
using Metronic.Keenthemes.Libs;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;
using Microsoft.JSInterop;
using KTTheme = Metronic.Keenthemes.Libs.IKTTheme;

namespace QuateNor.Client.Layout
{
    public class Sidebar : ComponentBase
    {
        /// <summary>
        /// These style enum values are handed to the live-chat link on every render. The array is
        /// static readonly, so every render and every Sidebar instance passes the same array
        /// instance, and changing its contents would restyle all of them.
        /// </summary>
        private static readonly Enum[] LiveChatButtonClasses =
        {
            (FlexAlign)0,
            (TextWrap)1,
            (Padding)660,
            (Height)21,
            (Width)5,
            (ButtonProperties)0,
            (ButtonProperties)3,
            (ButtonProperties)2,
            (OverFlow)1
        };

        private static readonly Enum[] LiveChatLabelClasses = { (Margin)397 };

        /// <summary>
        /// The framework sets this before any event can fire, so OpenLiveChat can call it without a
        /// null check.
        /// </summary>
        [Inject]
        private IKTJSRuntime JS { get; set; }

        [Inject]
        private IKTTheme KTTheme { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed constants so the renderer can match frames between
            // renders. Nested fragments restart at 0 because each fragment keeps its own sequence
            // space.
            builder.OpenComponent<SidebarLayout>(0);
            builder.AddComponentParameter(1, "LogoDark", "media/logos/logo-dark.svg");
            builder.AddComponentParameter(2, "LogoSmall", "media/logos/logo-small.svg");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<SidebarMenu>(0);
                layout.AddAttribute(1, "ChildContent", (RenderFragment)BuildMenu);
                layout.CloseComponent();

                layout.OpenComponent<SidebarFooter>(2);
                layout.AddAttribute(3, "ChildContent", (RenderFragment)BuildFooter);
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildMenu(RenderTreeBuilder menu)
        {
            // Dashboard is the only item with a direct link and no children. SingleParent is set
            // only here, and the groups below have no HRef of their own.
            menu.OpenComponent<SidebarMenuItem>(0);
            menu.AddComponentParameter(1, "SVGIcon", "gra010");
            menu.AddComponentParameter(2, "Text", LocalResources.sDashboard);
            menu.AddComponentParameter(3, "HRef", "/");
            menu.AddComponentParameter(4, "SingleParent", true);
            menu.CloseComponent();

            AddMenuGroup(menu, 5, "FAIcon", "fa-solid fa-book", LocalResources.sTaxFormsLibrary,
                (LocalResources.sDocumentsList, "/tfl/overview"));

            AddMenuGroup(menu, 6, "SVGIcon", "fin009", LocalResources.sPublicDebts,
                (LocalResources.sOverview, "/debts/overview"),
                (LocalResources.sDebtsView, "/debts/view"));

            AddMenuGroup(menu, 7, "FAIcon", "fa-solid fa-file-invoice-dollar", LocalResources.sEBills,
                (LocalResources.sOverview, "/ebills/overview"),
                (LocalResources.sProvidersView, "/ebills/providers/view"),
                (LocalResources.sBills, "/ebills/bills"));

            AddMenuGroup(menu, 8, "SVGIcon", "com014", LocalResources.sPayroll,
                (LocalResources.sEmployeesList, "/payroll/employees/list"),
                (LocalResources.sEmployeesView, "/payroll/employees/view"),
                (LocalResources.sPayrollPeriods, "/payroll/payrollperiods"));

            AddMenuGroup(menu, 9, "SVGIcon", "fin002", "Epsilon Pay",
                (LocalResources.sMyPayments, "/epsilonPay/payments/overview"));

            AddMenuGroup(menu, 10, "SVGIcon", "com013", LocalResources.sAccount,
                (LocalResources.sTaxpayer, "/account/overview_1#user"),
                (LocalResources.sConnectionDetails, "/account/overview_2#credentials"),
                (LocalResources.sEpsilonPay, "/account/overview_3#epsilonPay"),
                (LocalResources.sUserAlerts, "/account/overview_4#alerts"),
                (LocalResources.sSyncData, "/account/overview_5#sync"));
        }

        /// <summary>
        /// Each call is wrapped in its own region, so the fixed inner sequence numbers 0 to 3 don't
        /// clash across the six calls that share this code. The caller's sequence (5 to 10) tells
        /// the groups apart. Child items render in the order given, so the debts call produces one
        /// parent with two children, first overview and then view. An empty items array produces a
        /// parent with no children.
        /// </summary>
        private static void AddMenuGroup(RenderTreeBuilder menu, int sequence, string iconParameter, string icon, string text, params (string Text, string HRef)[] items)
        {
            menu.OpenRegion(sequence);
            menu.OpenComponent<SidebarMenuItem>(0);
            menu.AddComponentParameter(1, iconParameter, icon);
            menu.AddComponentParameter(2, "Text", text);
            menu.AddAttribute(3, "ChildContent", (RenderFragment)(group =>
            {
                foreach (var item in items)
                {
                    group.OpenComponent<SidebarMenuItem>(0);
                    group.AddComponentParameter(1, "Text", item.Text);
                    group.AddComponentParameter(2, "HRef", item.HRef);
                    group.CloseComponent();
                }
            }));
            menu.CloseComponent();
            menu.CloseRegion();
        }

        private void BuildFooter(RenderTreeBuilder footer)
        {
            footer.OpenComponent<UrlLink>(0);
            // Creating the callback with this as the receiver means the click is dispatched
            // through this component, and Blazor re-renders it after OpenLiveChat returns.
            footer.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, OpenLiveChat));
            footer.AddComponentParameter(2, "Classes", LiveChatButtonClasses);
            footer.AddAttribute(3, "ChildContent", (RenderFragment)(link =>
            {
                // The theme service returns SVG text, and wrapping it in MarkupString inserts it
                // as raw markup instead of HTML-encoding it.
                link.AddContent(0, (MarkupString)KTTheme.GetSvgIcon("com012", "svg-icon svg-icon-2"));
                link.OpenComponent<Span>(1);
                link.AddComponentParameter(2, "ExtraClasses", "btn-label");
                link.AddComponentParameter(3, "Classes", LiveChatLabelClasses);
                link.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Live Chat")));
                link.CloseComponent();
            }));
            footer.CloseComponent();
        }

        private void OpenLiveChat()
        {
            // Asks the global widget object to maximize. If the tracking script has not loaded
            // yet, the stub defined in LiveChat's script queues the call in its _q array until the
            // real handler replaces it.
            JS.InvokeVoid("LiveChatWidget.call", new object[] { "maximize" });
        }
    }
}
