/*
 * Injects the gtag analytics loader and configuration scripts for the tenant's tracking id, then
 * sends a page_view event to gtag through JS interop whenever the NavigationManager reports a
 * location change. The id is read from TenantState once, in OnInitializedAsync, after the base
 * initialization has run. If the id is null or empty, the component renders nothing and
 * LogPageView sends nothing, but the LocationChanged handler is still attached.
 */
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using QuateNor.Client.Components;
using QuateNor.Client.Pages;

namespace QuateNor.Client.Widgets.Analytics
{
    public class GoogleAnalytics : ActiveTaxpayerPage
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Nothing is emitted while the id is null or empty, including any render that happens
            // before OnInitializedAsync has copied it from TenantState.
            if (!string.IsNullOrEmpty(_trackId))
            {
                __builder.OpenElement(0, "script");
                __builder.AddAttribute(1, "async");
                __builder.AddAttribute(2, "src", "https://www.googletagmanager.com/gtag/js?id=" + _trackId);
                __builder.CloseElement();
                __builder.AddMarkupContent(3, "\r\n    ");
                __builder.OpenElement(4, "script");
                // The first script loads the gtag library asynchronously, and this one defines
                // window.dataLayer and gtag at once, so gtag calls made before the library arrives
                // are queued in dataLayer.
                __builder.AddContent(5, "window.dataLayer = window.dataLayer || []; function gtag() { dataLayer.push(arguments); } gtag('js', new Date()); gtag('config', '" + _trackId + "');");
                __builder.CloseElement();
            }
        }
        private string _trackId { get; set; } = null!;
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            _trackId = this.TenantState.TrackId;
            Navigation.LocationChanged += OnLocationChanged;
        }
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            LogPageView(e.Location);
        }
        private void LogPageView(string url)
        {
            if (!string.IsNullOrEmpty(_trackId))
            {
                // Only the absolute path is reported, so the query string and fragment are
                // dropped: a location ending in /invoices?id=5#top is sent as page_path
                // "/invoices".
                var path = new Uri(url).AbsolutePath;
                this.JS.InvokeVoidAsync("gtag", new object[]
                {
                    "event",
                    "page_view",
                    new
                    {
                        page_path = path
                    }
                });
            }
        }
        protected override void OnDispose()
        {
            base.OnDispose();
            if (!string.IsNullOrEmpty(_trackId))
            {
                Navigation.LocationChanged -= OnLocationChanged;
            }
        }
        [Inject]
        private NavigationManager Navigation { get; set; } = null!;
    }
}
