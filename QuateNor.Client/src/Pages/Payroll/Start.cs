/*
 * Renders the payroll landing page for a taxpayer without Ika credentials: a centered card holding
 * a heading, an explanatory paragraph, an add-credentials button and an illustration, with a
 * CredentialsDialog placed after the card. On initialization the page checks TenantState.HasIka
 * and, when it is true, sends the user straight to the employees list. The button opens the dialog
 * through a component reference captured during rendering. The dialog's submit callback refreshes
 * payroll status on TenantState and then navigates to that same employees list, so both paths end
 * at one route.
 */
using System;
using System.Threading.Tasks;
using Common.Shared.AccServices.Enums.Taxpayer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Layout.Content;
using QuateNor.Client.Pages.Account;
using static QuateNor.Shared.Resources.LocalResources;

namespace QuateNor.Client.Pages.Payroll;

/// <summary>
/// TenantState, used throughout, is not declared here and comes from the ActiveTaxpayerPage base.
/// </summary>
[Route("/payroll/start")]
public class Start : ActiveTaxpayerPage
{
    /// <summary>
    /// Assigned by the reference capture at the end of BuildRenderTree, so it stays null until the
    /// first render completes; only handlers that run after rendering, such as the button's
    /// OnClick, may dereference it.
    /// </summary>
    private CredentialsDialog _credentialsDialog { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The redirect is issued without a return, so base.OnInitializedAsync still runs after
        // NavigateTo has been called.
        if (await TenantState.HasIka)
        {
            TenantState.NavigateTo("payroll/employees/list");
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Every Open/Add call carries a constant sequence number, 0 through 49 here. The renderer uses
    /// these to match nodes between renders, so they must stay unique and in source order; a newly
    /// inserted node needs fresh numbers rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment) (__builder2 => {
            __builder2.AddContent(2, QuateNor.Shared.Resources.LocalResources.sEmployeesList);
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\r\n\r\n");
        __builder.OpenComponent<ContentLayout>(4);
        // TypeCheck<T> only pins the argument to the parameter's declared type and returns it
        // unchanged.
        __builder.AddComponentParameter(5, "FluidContainer", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddAttribute(6, "ChildContent", (RenderFragment) (__builder2 => {
            __builder2.OpenComponent<Card>(7);
            __builder2.AddComponentParameter(8, "Id", "bills-list-table-card");
            __builder2.AddComponentParameter(9, "FlushBorders", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Classes takes Enum[], so one array can mix values from different enum types; the Div
            // below, for example, combines TextPosition, Padding, Margin and CardPading.
            __builder2.AddComponentParameter(10, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[1]
            {
                Height.H_75P
            }));
            __builder2.AddAttribute(11, "ChildContent", (RenderFragment) (__builder3 =>
            {
                __builder3.OpenComponent<CardBody>(12);
                __builder3.AddComponentParameter(13, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[1]
                {
                    Padding.None
                }));
                __builder3.AddAttribute(14, "ChildContent", (RenderFragment) (__builder4 =>
                {
                    __builder4.OpenComponent<Div>(15);
                    __builder4.AddComponentParameter(16, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[4]
                    {
                        TextPosition.Center,
                        Padding.Py_10,
                        Margin.Y_10,
                        CardPading.Card_Px
                    }));
                    __builder4.AddAttribute(17, "ChildContent", (RenderFragment) (__builder5 =>
                    {
                        __builder5.OpenComponent<Div>(18);
                        __builder5.AddComponentParameter(19, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[1]
                        {
                            Margin.Mb_50
                        }));
                        __builder5.AddAttribute(20, "ChildContent", (RenderFragment) (__builder6 =>
                        {
                            __builder6.OpenComponent<H2>(21);
                            __builder6.AddComponentParameter(22, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[3]
                            {
                                FontSize.Is_1_8,
                                FontWeight.Weight_Bold,
                                Margin.Mb_50
                            }));
                            __builder6.AddAttribute(23, "ChildContent", (RenderFragment) (__builder7 =>
                            {
                                __builder7.AddContent(24, QuateNor.Shared.Resources.LocalResources.sEmployeesAndPayroll);
                            }));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(25, "\r\n                    ");
                            __builder6.OpenComponent<Paragraph>(26);
                            __builder6.AddComponentParameter(27, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[6]
                            {
                                TextColor.Text_800,
                                FontSize.Is_3,
                                FontWeight.Weight_Medium,
                                Margin.Mb_50,
                                Width.W_75P,
                                Margin.Mx_Auto
                            }));
                            __builder6.AddAttribute(28, "ChildContent", (RenderFragment) (__builder7 =>
                            {
                                __builder7.AddContent(29, QuateNor.Shared.Resources.LocalResources.sPayrollStartPageMessage);
                            }));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(30, "\r\n                    ");
                            __builder6.OpenComponent<Button>(31);
                            // A new Guid is generated on each pass through BuildRenderTree, so the
                            // button's Id changes with every re-render.
                            __builder6.AddComponentParameter(32, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Guid.NewGuid().ToString()));
                            __builder6.AddComponentParameter(33, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ButtonColor?>(ButtonColor.Primary));
                            __builder6.AddComponentParameter(34, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(QuateNor.Shared.Resources.LocalResources.sAddCredentials));
                            // The lambda reads _credentialsDialog when the click happens, not when
                            // the callback is built, so the reference captured at the end of the
                            // tree is already set by then. Passing this as the receiver lets the
                            // page re-render after the handler runs.
                            __builder6.AddComponentParameter(35, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Button>>(EventCallback.Factory.Create<Button>(this, () =>
                            _credentialsDialog.Show(null, EServiceType.Ika))));
                            __builder6.AddAttribute(36, "ChildContent", (RenderFragment) (__builder7 =>
                            {
                                // The cast to MarkupString renders the icon string returned by
                                // GetIcon as raw markup instead of HTML-encoded text.
                                __builder7.AddContent(37, (MarkupString)KTTheme.GetIcon("plus", "fs-2", ""));
                            }));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(38, "\r\n                    ");
                        __builder5.OpenComponent<Div>(39);
                        __builder5.AddComponentParameter(40, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[3]
                        {
                            TextPosition.Center,
                            Padding.Pt_80,
                            Margin.Mb_50
                        }));
                        __builder5.AddAttribute(41, "ChildContent", (RenderFragment) (__builder6 =>
                        {
                            __builder6.OpenComponent<Img>(42);
                            __builder6.AddComponentParameter(43, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Enum[]>(new Enum[2]
                            {
                                WidthMax.Mw_256px,
                                HeightMax.Mh_256px
                            }));
                            __builder6.AddComponentParameter(44, "Alt", "addPayroll");
                            // The image is a root-relative static asset, so it resolves the same
                            // way whatever the current route is.
                            __builder6.AddComponentParameter(45, "Src", "/media/misc/addPayroll.png");
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(46, "\r\n\r\n");
        // The dialog sits outside the ContentLayout, as a sibling of the card, rather than inside
        // the button's markup.
        __builder.OpenComponent<CredentialsDialog>(47);
        // Runs when the dialog raises OnSubmit. Payroll status on TenantState is refreshed first,
        // then the user is sent to payroll/employees/list, the same route the initialization
        // redirect uses when HasIka is already true.
        __builder.AddComponentParameter(48, "OnSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, (Action) (() =>
        {
            TenantState.UpdatePayrollsStatus();
            TenantState.NavigateTo("payroll/employees/list");
        }))));
        // Runs on each render and stores the live CredentialsDialog instance into
        // _credentialsDialog, the field that OnClick relies on.
        __builder.AddComponentReferenceCapture(49, __value => _credentialsDialog = (CredentialsDialog) __value);
        __builder.CloseComponent();
    }
}
