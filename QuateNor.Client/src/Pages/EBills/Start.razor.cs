/*
 * Renders the e-bills start page: a page title, then a centered card with a heading, a message, an
 * add-provider button and an illustration, followed by the e-bills dialog wizard placed after the
 * layout. The button calls Show on the wizard through the reference captured when the wizard
 * renders, and the wizard's success callback sends the user to the overview. Initialization checks
 * whether the tenant already has e-bills and navigates to the overview if so, so the card is meant
 * to be seen only by users without bills.
 */
using Metronic;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Layout.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Client.Widgets.Dialogs.Ebills;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.EBills
{
    /// <summary>
    /// Landing page for the e-bills area, shown only to a user who has no bills yet.
    /// </summary>
    [Route("/ebills/start")]
    public class Start : ActiveTaxpayerPage
    {
        /// <summary>
        /// Holds the wizard instance from the reference capture; it stays null until the first
        /// render runs that capture, and only the button's click handler reads it.
        /// </summary>
        EbillsDialogWizard _ebillsDialogWizard;

        /// <summary>
        /// Each builder call carries a hard-coded sequence number that the renderer uses to match
        /// frames between renders, so a new element needs its own unused number rather than a
        /// renumbering of the rest; gaps such as 3, 25, 30 and 38 are simply unused.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, LocalResources.sEBills)));
            builder.CloseComponent();

            builder.OpenComponent<ContentLayout>(4);
            builder.AddComponentParameter(5, "FluidContainer", false);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Card>(7);
                content.AddComponentParameter(8, "Id", "bills-list-table-card");
                content.AddComponentParameter(9, "FlushBorders", true);
                content.AddComponentParameter(10, "Classes", new Enum[] { Height.H100 });
                content.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardBody>(12);
                    card.AddComponentParameter(13, "Classes", new Enum[] { Padding.P0 });
                    card.AddAttribute(14, "ChildContent", (RenderFragment)(cardBody =>
                    {
                        cardBody.OpenComponent<Div>(15);
                        cardBody.AddComponentParameter(16, "Classes", new Enum[] { TextPosition.Center, Padding.Py20, Margin.My20, CardPading.CardPx });
                        cardBody.AddAttribute(17, "ChildContent", (RenderFragment)(wrapper =>
                        {
                            wrapper.OpenComponent<Div>(18);
                            wrapper.AddComponentParameter(19, "Classes", new Enum[] { Margin.Mb10 });
                            // Each nested lambda writes into its own builder, and every
                            // OpenComponent on that builder must be matched by a CloseComponent on
                            // the same builder inside the lambda, or the render tree is malformed.
                            wrapper.AddAttribute(20, "ChildContent", (RenderFragment)(intro =>
                            {
                                intro.OpenComponent<H2>(21);
                                intro.AddComponentParameter(22, "Classes", new Enum[] { FontSize.Fs2hx, FontWeight.Bold, Margin.Mb10 });
                                intro.AddAttribute(23, "ChildContent", (RenderFragment)(heading => heading.AddContent(24, LocalResources.sUtilityProviders)));
                                intro.CloseComponent();

                                intro.OpenComponent<Paragraph>(26);
                                intro.AddComponentParameter(27, "Classes", new Enum[] { TextColor.Gray400, FontSize.Fs6, FontWeight.Semibold, Margin.Mb10, Width.Lg50, Margin.MxAuto });
                                intro.AddAttribute(28, "ChildContent", (RenderFragment)(paragraph => paragraph.AddContent(29, LocalResources.sStartPageMessage)));
                                intro.CloseComponent();

                                intro.OpenComponent<Button>(31);
                                // A new Guid on every render gives the button a different id each
                                // time, so nothing may find it by id.
                                intro.AddComponentParameter(32, "Id", Guid.NewGuid().ToString());
                                intro.AddComponentParameter(33, "Color", ButtonColor.Primary);
                                intro.AddComponentParameter(34, "Text", LocalResources.sAddProvider);
                                // The wizard reference comes from the capture near the bottom of
                                // the tree, which is set during render, before any click can
                                // happen.
                                intro.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create<Button>(this, new Func<Task>(() => _ebillsDialogWizard.Show())));
                                // The icon markup from KTTheme.GetIcon is cast to MarkupString, so
                                // Blazor inserts it as raw HTML rather than escaping it as text;
                                // it is rendered as the button's child content next to the Text
                                // parameter.
                                intro.AddAttribute(36, "ChildContent", (RenderFragment)(button => button.AddContent(37, (MarkupString)KTTheme.GetIcon("plus", "fs-2", ""))));
                                intro.CloseComponent();
                            }));
                            wrapper.CloseComponent();

                            wrapper.OpenComponent<Div>(39);
                            wrapper.AddComponentParameter(40, "Classes", new Enum[] { TextPosition.Center, Padding.Px4, Margin.Mb10 });
                            wrapper.AddAttribute(41, "ChildContent", (RenderFragment)(picture =>
                            {
                                picture.OpenComponent<Img>(42);
                                picture.AddComponentParameter(43, "Classes", new Enum[] { WidthMax.Mw100, HeightMax.Mh300px });
                                picture.AddComponentParameter(44, "Alt", "addProviders");
                                picture.AddComponentParameter(45, "Src", "/media/misc/addProviders.png");
                                picture.CloseComponent();
                            }));
                            wrapper.CloseComponent();
                        }));
                        cardBody.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // The wizard sits after ContentLayout at the top level of this page's tree, so it is
            // rendered on every pass and its reference is set before the button can be clicked.
            builder.OpenComponent<EbillsDialogWizard>(47);
            // Once the wizard creates the contracts, the user moves on to the overview, since this
            // page is meant only for a user without bills.
            builder.AddComponentParameter(48, "OnSuccessFullContractsCreation", EventCallback.Factory.Create(this, () => TenantState.NavigateTo("ebills/overview", false, false)));
            // The click lambda reads this field at click time rather than at render time, so it
            // uses whatever instance the capture last stored.
            builder.AddComponentReferenceCapture(49, component => _ebillsDialogWizard = (EbillsDialogWizard)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// If the HasEbills task has not finished when it is awaited, Blazor renders the page once
        /// before the check resolves, so a user with bills may briefly see the start card before
        /// the navigation.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // A user who already has bills is sent straight to the overview, and this page is
            // skipped.
            if (await TenantState.HasEbills)
                TenantState.NavigateTo("ebills/overview");

            // The base initialization still runs after the redirect call.
            await base.OnInitializedAsync();
        }
    }
}
