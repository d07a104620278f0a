#pragma warning disable 1591
namespace QuateNor.Client.Pages.Account
{
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Metronic.Enums;
#nullable restore
#line 1 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.WebAssembly.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using QuateNor.Client;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using QuateNor.Client.Layout;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using QuateNor.Client.Pages;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Metronic.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Metronic.Components.Containers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Metronic.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 19 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 20 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 21 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Metronic.Components.Modals;

#line default
#line hidden
#nullable disable
#nullable restore
#line 22 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Metronic.Components.Typography;

#line default
#line hidden
#nullable disable
#nullable restore
#line 23 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 24 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 25 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 26 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 27 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 28 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 29 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 30 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.Extensions.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 31 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 32 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using QuateNor.Shared.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line 33 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Common.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 34 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using QuateNor.Client.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 35 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 36 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Rendering;

#line default
#line hidden
#nullable disable
#nullable restore
#line 37 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 38 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Common.Shared.AccServices;

#line default
#line hidden
#nullable disable
#nullable restore
#line 39 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Common.Shared.AccServices.DataTransferObjects.TaxpayerAlert;

#line default
#line hidden
#nullable disable
#nullable restore
#line 40 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\_Imports.razor"
using Common.Shared.AccServices.Enums.TaxpayerAlert;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
using Common.Libs.Extensions;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"

#line default
#line hidden
#nullable disable
    public partial class UserAlerts : QuateNor.Client.Components.ApplicationComponent
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Metronic.Components.Containers.Card>(0);
            __builder.AddAttribute(1, "Id", "UserContactInfoCard");
            __builder.AddAttribute(2, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 50 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                              Margin.Bottom3, Margin.Top5

#line default
#line hidden
#nullable disable
                }));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Metronic.Components.Containers.CardHeader>(4);
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Metronic.Components.Containers.CardTitle>(6);
                    __builder3.AddAttribute(7, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 52 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                       Margin.None

#line default
#line hidden
#nullable disable
                    }));
                    __builder3.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Metronic.Components.Typography.H3>(9);
                        __builder4.AddAttribute(10, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 53 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                              FontWeight.Normal

#line default
#line hidden
#nullable disable
                        }));
                        __builder4.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
#nullable restore
#line 53 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                 __builder5.AddContent(12, LocalResources.sContactInfo);

#line default
#line hidden
#nullable disable
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(13, "\r\n    ");
                __builder2.OpenComponent<global::Metronic.Components.Containers.CardBody>(14);
                __builder2.AddAttribute(15, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 55 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                           Padding.Px3

#line default
#line hidden
#nullable disable
                }));
                __builder2.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(17);
                    __builder3.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Metronic.Components.Containers.Div>(19);
                        __builder4.AddAttribute(20, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 57 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                       FontWeight.Bold

#line default
#line hidden
#nullable disable
                        }));
                        __builder4.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(22);
                            __builder5.AddAttribute(23, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 59 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                    TextColor.Info

#line default
#line hidden
#nullable disable
                            }));
                            __builder5.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(25, "Email:");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(26, "\r\n                ");
                            __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(27);
                            __builder5.AddAttribute(28, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
                            }));
                            __builder5.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
#nullable restore
#line 62 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                     if (_email == null)
                                    {

#line default
#line hidden
#nullable disable
                                        __builder6.OpenComponent<global::Metronic.Components.Forms.UrlLink>(30);
                                        __builder6.AddAttribute(31, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 64 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                            FontWeight.Normal, FontSize.S14

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(32, "Tooltip", 
#nullable restore
#line 64 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                               LocalResources.sClickToInsertEmail

#line default
#line hidden
#nullable disable
                                        );
                                        __builder6.AddAttribute(33, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () =>
                                            {
                                                await _addUserAlertsEmailDialog.Show(_email);
                                            }
                                            ));
                                        __builder6.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line 66 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                   __builder7.AddContent(35, LocalResources.sInsert);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(36, "\r\n                        ");
                                        __builder6.OpenComponent<global::Metronic.Components.Typography.Span>(37);
                                        __builder6.AddAttribute(38, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 68 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                Cursor.Pointer

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::Metronic.Components.Forms.TooltipInfo>(40);
                                            __builder7.AddAttribute(41, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 70 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Margin.Top1, Cursor.Pointer

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder7.AddAttribute(42, "TooltipKind", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.TooltipKind>(
#nullable restore
#line 70 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                     TooltipKind.Info

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(43, "TooltipIconFontSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.FontSize>(
#nullable restore
#line 70 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                             FontSize.S10

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(44, "Tooltip", 
#nullable restore
#line 70 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                                                      LocalResources.sClickToInsertEmailInfo

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder6.OpenComponent<global::Metronic.Components.Forms.UrlLink>(45);
                                        __builder6.AddAttribute(46, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 74 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                            FontWeight.Normal, FontSize.S14

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(47, "Tooltip", 
#nullable restore
#line 74 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                               LocalResources.sClickToEditEmail

#line default
#line hidden
#nullable disable
                                        );
                                        __builder6.AddAttribute(48, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () =>
                                            {
                                                await _addUserAlertsEmailDialog.Show(_email);
                                            }
                                            ));
                                        __builder6.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line 76 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                   __builder7.AddContent(50, _email);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(51, "\r\n                        ");
                                        __builder6.OpenComponent<global::Metronic.Components.Typography.Span>(52);
                                        __builder6.AddAttribute(53, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 78 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                Cursor.Pointer

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::Metronic.Components.Forms.TooltipInfo>(55);
                                            __builder7.AddAttribute(56, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 80 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Margin.Top1, Cursor.Pointer

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder7.AddAttribute(57, "TooltipKind", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.TooltipKind>(
#nullable restore
#line 80 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                     TooltipKind.Info

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(58, "TooltipIconFontSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.FontSize>(
#nullable restore
#line 80 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                             FontSize.S10

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(59, "Tooltip", 
#nullable restore
#line 80 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                                                      LocalResources.sClickToInsertEmailInfo

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(60, "\r\n            ");
                            __builder4.OpenComponent<global::Metronic.Components.Containers.Div>(61);
                            __builder4.AddAttribute(62, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 85 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                           FontWeight.Bold

#line default
#line hidden
#nullable disable
                            }));
                            __builder4.AddAttribute(63, "Style", "display:none;");
                            __builder4.AddAttribute(64, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(65);
                                __builder5.AddAttribute(66, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 87 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                    TextColor.Info

#line default
#line hidden
#nullable disable
                                }));
                                __builder5.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
#nullable restore
#line 87 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                           __builder6.AddContent(68, LocalResources.sPhoneNumber);

#line default
#line hidden
#nullable disable
                                    __builder6.AddContent(69, ":");
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(70, "\r\n                ");
                                __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(71);
                                __builder5.AddAttribute(72, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
                                }));
                                __builder5.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
#nullable restore
#line 90 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                     if (_phoneNumber == null)
                                    {

#line default
#line hidden
#nullable disable
                                        __builder6.OpenComponent<global::Metronic.Components.Forms.UrlLink>(74);
                                        __builder6.AddAttribute(75, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 92 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                            FontWeight.Normal, FontSize.S14

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(76, "Tooltip", 
#nullable restore
#line 92 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                               LocalResources.sClickToInsertPhone

#line default
#line hidden
#nullable disable
                                        );
                                        __builder6.AddAttribute(77, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line 94 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                   __builder7.AddContent(78, LocalResources.sSmsSubscriptionNotFound);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(79, "\r\n                        ");
                                        __builder6.OpenComponent<global::Metronic.Components.Typography.Span>(80);
                                        __builder6.AddAttribute(81, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 96 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                Cursor.Pointer

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::Metronic.Components.Forms.TooltipInfo>(83);
                                            __builder7.AddAttribute(84, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 98 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Margin.Top1, Cursor.Pointer

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder7.AddAttribute(85, "TooltipKind", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.TooltipKind>(
#nullable restore
#line 98 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                     TooltipKind.Info

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(86, "TooltipIconFontSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.FontSize>(
#nullable restore
#line 98 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                             FontSize.S10

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(87, "Tooltip", 
#nullable restore
#line 98 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                                                      LocalResources.sClickToInsertPhoneInfo

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder6.OpenComponent<global::Metronic.Components.Forms.UrlLink>(88);
                                        __builder6.AddAttribute(89, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 102 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                            FontWeight.Normal, FontSize.S14

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(90, "Tooltip", 
#nullable restore
#line 102 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                               LocalResources.sClickToEditPhone

#line default
#line hidden
#nullable disable
                                        );
                                        __builder6.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line 104 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                   __builder7.AddContent(92, _phoneNumber);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(93, "\r\n                        ");
                                        __builder6.OpenComponent<global::Metronic.Components.Typography.Span>(94);
                                        __builder6.AddAttribute(95, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 106 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                Cursor.Pointer

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder6.AddAttribute(96, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::Metronic.Components.Forms.TooltipInfo>(97);
                                            __builder7.AddAttribute(98, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 108 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Margin.Top1, Cursor.Pointer

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder7.AddAttribute(99, "TooltipKind", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.TooltipKind>(
#nullable restore
#line 108 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                     TooltipKind.Info

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(100, "TooltipIconFontSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.FontSize>(
#nullable restore
#line 108 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                             FontSize.S10

#line default
#line hidden
#nullable disable
                                            ));
                                            __builder7.AddAttribute(101, "Tooltip", 
#nullable restore
#line 108 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                                                                      LocalResources.sClickToInsertPhoneInfo

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.AddMarkupContent(102, "\r\n\r\n");
                __builder.OpenComponent<global::Metronic.Components.Containers.Card>(103);
                __builder.AddAttribute(104, "Id", "AlertsSelectionCard");
                __builder.AddAttribute(105, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 128 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                Margin.Bottom3, Margin.Top5

#line default
#line hidden
#nullable disable
                }));
                __builder.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<global::Metronic.Components.Containers.CardHeader>(107);
                    __builder2.AddAttribute(108, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Metronic.Components.Containers.CardTitle>(109);
                        __builder3.AddAttribute(110, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 130 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                           Margin.None

#line default
#line hidden
#nullable disable
                        }));
                        __builder3.AddAttribute(111, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Metronic.Components.Typography.H3>(112);
                            __builder4.AddAttribute(113, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 131 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                  FontWeight.Normal

#line default
#line hidden
#nullable disable
                            }));
                            __builder4.AddAttribute(114, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
#nullable restore
#line 131 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                     __builder5.AddContent(115, LocalResources.sAlertsSelection);

#line default
#line hidden
#nullable disable
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(116, "\r\n        ");
                        __builder3.OpenComponent<global::Metronic.Components.Containers.CardToolbar>(117);
                        __builder3.AddAttribute(118, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Metronic.Components.Forms.Button>(119);
                            __builder4.AddAttribute(120, "Id", "syncButton");
                            __builder4.AddAttribute(121, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 134 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                               ButtonColor.Secondary

#line default
#line hidden
#nullable disable
                            }));
                            __builder4.AddAttribute(122, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 134 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                                  LocalResources.sEdit

#line default
#line hidden
#nullable disable
                            ));
                            __builder4.AddAttribute(123, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Metronic.Components.Forms.Button>(this, async () =>
                            {
                                await ShowEditAlertsDialog();
                            }
                            ));
                            __builder4.AddComponentReferenceCapture(124, (__value) => {
#nullable restore
#line 132 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                               EditAlertsButton = (Metronic.Components.Forms.Button)__value;

#line default
#line hidden
#nullable disable
                            }
                            );
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(125, "\r\n    ");
                    __builder2.OpenComponent<global::Metronic.Components.Containers.CardBody>(126);
                    __builder2.AddAttribute(127, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 139 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                           Padding.Px3

#line default
#line hidden
#nullable disable
                    }));
                    __builder2.AddAttribute(128, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(129);
                        __builder3.AddAttribute(130, "ExtraClasses", "table-responsive");
                        __builder3.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Metronic.Components.Forms.Table.Table>(132);
                            __builder4.AddAttribute(133, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 140 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                             Align.Center, Gutter.FirstColumn5, Margin.Bottom3, Margin.Top0

#line default
#line hidden
#nullable disable
                            }));
                            __builder4.AddAttribute(134, "ExtraClasses", "table");
                            __builder4.AddAttribute(135, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Metronic.Components.Forms.Table.THead>(136);
                                __builder5.AddAttribute(137, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Metronic.Components.Forms.Table.Tr>(138);
                                    __builder6.AddAttribute(139, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 144 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      FontWeight.Bold, FontSize.S14, TextColor.Info

#line default
#line hidden
#nullable disable
                                    }));
                                    __builder6.AddAttribute(140, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Th>(141);
                                        __builder7.AddAttribute(142, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 145 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          WidthMin.Px200, Padding.Px0

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(143, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Th>(144);
                                        __builder7.AddAttribute(145, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 146 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          Width.Px150, Padding.Px0, TextPosition.Center, Padding.Px2

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(146, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(147, "Email");
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(148, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Th>(149);
                                        __builder7.AddAttribute(150, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 148 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          Width.Px150, Padding.Px0, TextPosition.Center, Padding.Px1, Display.None

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(151, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(152, "SMS");
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(153, "\r\n            ");
                                __builder5.OpenComponent<global::Metronic.Components.Forms.Table.TBody>(154);
                                __builder5.AddAttribute(155, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 155 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                     FontSize.S14, FontWeight.Bold

#line default
#line hidden
#nullable disable
                                }));
                                __builder5.AddAttribute(156, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Metronic.Components.Forms.Table.Tr>(157);
                                    __builder6.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(159);
                                        __builder7.AddAttribute(160, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 158 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(161, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
#nullable restore
#line 158 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                   __builder8.AddContent(162, LocalResources.sDocuments);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(163, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(164);
                                        __builder7.AddAttribute(165, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 159 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(166, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(167);
                                            __builder8.AddAttribute(168, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 160 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(169, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(170);
                                                __builder9.AddAttribute(171, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(172, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 162 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _docEmailChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(173, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _docEmailChecked = __value, _docEmailChecked)));
                                                __builder9.AddComponentReferenceCapture(174, (__value) => {
#nullable restore
#line 162 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                DocumentsEmail = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(175, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(176);
                                        __builder7.AddAttribute(177, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 164 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5, Display.None

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(179);
                                            __builder8.AddAttribute(180, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 165 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(182);
                                                __builder9.AddAttribute(183, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(184, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 167 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _docSmsChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(185, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _docSmsChecked = __value, _docSmsChecked)));
                                                __builder9.AddComponentReferenceCapture(186, (__value) => {
#nullable restore
#line 167 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                               DocumentsSms = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(187, "\r\n                ");
                                    __builder6.OpenComponent<global::Metronic.Components.Forms.Table.Tr>(188);
                                    __builder6.AddAttribute(189, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(190);
                                        __builder7.AddAttribute(191, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 171 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(192, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
#nullable restore
#line 171 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                   __builder8.AddContent(193, LocalResources.sFormalDebts);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(194, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(195);
                                        __builder7.AddAttribute(196, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 172 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(197, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(198);
                                            __builder8.AddAttribute(199, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 173 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(200, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(201);
                                                __builder9.AddAttribute(202, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(203, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 175 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _debtsEmailChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(204, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _debtsEmailChecked = __value, _debtsEmailChecked)));
                                                __builder9.AddComponentReferenceCapture(205, (__value) => {
#nullable restore
#line 175 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                DebtsEmail = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(206, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(207);
                                        __builder7.AddAttribute(208, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 177 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5, Display.None

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(209, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(210);
                                            __builder8.AddAttribute(211, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 178 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(212, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(213);
                                                __builder9.AddAttribute(214, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(215, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 180 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _debtsSmsChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(216, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _debtsSmsChecked = __value, _debtsSmsChecked)));
                                                __builder9.AddComponentReferenceCapture(217, (__value) => {
#nullable restore
#line 180 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                              DebtsSms = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(218, "\r\n                ");
                                    __builder6.OpenComponent<global::Metronic.Components.Forms.Table.Tr>(219);
                                    __builder6.AddAttribute(220, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(221);
                                        __builder7.AddAttribute(222, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 184 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(223, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
#nullable restore
#line 184 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                   __builder8.AddContent(224, LocalResources.sEBills);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(225, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(226);
                                        __builder7.AddAttribute(227, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 185 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(228, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(229);
                                            __builder8.AddAttribute(230, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 186 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(231, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(232);
                                                __builder9.AddAttribute(233, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(234, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 188 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _billsEmailChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(235, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _billsEmailChecked = __value, _billsEmailChecked)));
                                                __builder9.AddComponentReferenceCapture(236, (__value) => {
#nullable restore
#line 188 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                               BillsEmail = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(237, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(238);
                                        __builder7.AddAttribute(239, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 190 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5, Display.None

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(240, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(241);
                                            __builder8.AddAttribute(242, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 191 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(243, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(244);
                                                __builder9.AddAttribute(245, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(246, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 193 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _billsSmsChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(247, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _billsSmsChecked = __value, _billsSmsChecked)));
                                                __builder9.AddComponentReferenceCapture(248, (__value) => {
#nullable restore
#line 193 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                            BillsSms = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(249, "\r\n                ");
                                    __builder6.OpenComponent<global::Metronic.Components.Forms.Table.Tr>(250);
                                    __builder6.AddAttribute(251, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(252);
                                        __builder7.AddAttribute(253, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 197 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      BorderThickness.Bottom0, Padding.Px5, Padding.Py3

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(254, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
#nullable restore
#line 198 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                   __builder8.AddContent(255, LocalResources.sPayroll);

#line default
#line hidden
#nullable disable
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(256, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(257);
                                        __builder7.AddAttribute(258, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 200 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5, Padding.Py3

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(259, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(260);
                                            __builder8.AddAttribute(261, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 201 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(262, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(263);
                                                __builder9.AddAttribute(264, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(265, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 203 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _payrollEmailChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(266, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _payrollEmailChecked = __value, _payrollEmailChecked)));
                                                __builder9.AddComponentReferenceCapture(267, (__value) => {
#nullable restore
#line 203 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                  PayrollEmail = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(268, "\r\n                    ");
                                        __builder7.OpenComponent<global::Metronic.Components.Forms.Table.Td>(269);
                                        __builder7.AddAttribute(270, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 204 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                      Padding.Px5, Padding.Py3, Display.None

#line default
#line hidden
#nullable disable
                                        }));
                                        __builder7.AddAttribute(271, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::Metronic.Components.Containers.Div>(272);
                                            __builder8.AddAttribute(273, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {
#nullable restore
#line 205 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                              Display.Flex, JustifyContent.Center

#line default
#line hidden
#nullable disable
                                            }));
                                            __builder8.AddAttribute(274, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Metronic.Components.Forms.Checkbox>(275);
                                                __builder9.AddAttribute(276, "IsEnabled", (Func<System.Boolean>)(() => false));
                                                __builder9.AddAttribute(277, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 207 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                          _payrollSmsChecked

#line default
#line hidden
#nullable disable
                                                ));
                                                __builder9.AddAttribute(278, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => _payrollSmsChecked = __value, _payrollSmsChecked)));
                                                __builder9.AddComponentReferenceCapture(279, (__value) => {
#nullable restore
#line 207 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                                                                 PayrollSms = (Metronic.Components.Forms.Checkbox)__value;

#line default
#line hidden
#nullable disable
                                                }
                                                );
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.AddMarkupContent(280, "\r\n\r\n");
                __builder.OpenComponent<global::QuateNor.Client.Pages.Account.UserAlertsDialog>(281);
                __builder.AddAttribute(282, "OnSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () =>
                {
                    await GetTableData();
                }
                ));
                __builder.AddComponentReferenceCapture(283, (__value) => {
#nullable restore
#line 219 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                          UserAlertsDialog = (UserAlertsDialog)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder.CloseComponent();
                __builder.AddMarkupContent(284, "\r\n");
                __builder.OpenComponent<global::QuateNor.Client.Pages.Account.AddUserAlertsEmailDialog>(285);
                __builder.AddAttribute(286, "OnSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, async () =>
                {
                    await GetTableData();
                }
                ));
                __builder.AddComponentReferenceCapture(287, (__value) => {
#nullable restore
#line 221 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
                                _addUserAlertsEmailDialog = (AddUserAlertsEmailDialog)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 225 "C:\Users\mivador\source\repos\QuateNor\QuateNor.Client\Pages\Account\UserAlerts.razor"
       
    private string _phoneNumber;

    private string _email;

    private bool _docEmailChecked;

    private bool _docSmsChecked;

    private bool _debtsEmailChecked;

    private bool _debtsSmsChecked;

    private bool _billsEmailChecked;

    private bool _billsSmsChecked;

    private bool _payrollEmailChecked;

    private bool _payrollSmsChecked;

    private AddUserAlertsEmailDialog _addUserAlertsEmailDialog;

    [Inject]
    private IStringLocalizer<LocalResources> Localizer { get; set; }

    private TaxpayerAlertDto UserAlertsData { get; set; } = new();

    Checkbox DocumentsEmail { get; set; }

    Checkbox DocumentsSms { get; set; }

    Checkbox DebtsEmail { get; set; }

    Checkbox DebtsSms { get; set; }

    Checkbox BillsEmail { get; set; }

    Checkbox BillsSms { get; set; }

    Checkbox PayrollEmail { get; set; }

    Checkbox PayrollSms { get; set; }

    Button EditAlertsButton { get; set; }

    UserAlertsDialog UserAlertsDialog { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await BlockUI.Block("UserContactInfoCard");
        await BlockUI.Block("AlertsSelectionCard");

        try
        {
            await GetTableData();
        }
        finally
        {
            await BlockUI.Release("UserContactInfoCard");
            await BlockUI.Release("AlertsSelectionCard");
        }
    }

    private async Task ShowEditAlertsDialog()
    {
        await UserAlertsDialog.Show(UserAlertsData);
    }

    private async Task GetTableData()
    {
        var userAlerts = await Http.GetModel<TaxpayerAlertDto>("account/TaxpayerAlerts");

        UserAlertsData = userAlerts ?? UserAlertsData;

        _email = UserAlertsData.Email;

        _phoneNumber = UserAlertsData.PhoneNumber;

        await MapPreviewValues();
    }

    private async Task AssignDocumentsGroupValues()
    {
        if (UserAlertsData.DocumentSubmited == AlertType.None)
        {
            _docEmailChecked = false;
            _docSmsChecked = false;
        }
        else if (UserAlertsData.DocumentSubmited == AlertType.EMail)
        {
            _docEmailChecked = true;
            _docSmsChecked = false;
        }
        else if (UserAlertsData.DocumentSubmited == AlertType.SMS)
        {
            _docEmailChecked = false;
            _docSmsChecked = true;
        }
        else
        {
            _docEmailChecked = true;
            _docSmsChecked = true;
        }

        await Task.CompletedTask;
    }

    private async Task CalculateCheckboxState(Checkbox checkBox, bool isEmailCheckbox, params AlertType[] values)
    {
        checkBox.RemoveIndeterminateState();

        if (values.All(x => x == AlertType.None || (x == AlertType.EMail && !isEmailCheckbox) || (x == AlertType.SMS && isEmailCheckbox)))
        {
            await checkBox.SetChecked(false);
        }
        else if (values.All(x => x == AlertType.Both || (x == AlertType.EMail && isEmailCheckbox) || (x == AlertType.SMS && !isEmailCheckbox)))
        {
            await checkBox.SetChecked(true);
        }
        else
        {
            checkBox.SetIndeterminateState();
        }
    }

    private async Task MapPreviewValues()
    {
        await CalculateCheckboxState(DocumentsEmail, true, UserAlertsData.DocumentSubmited);

        await CalculateCheckboxState(DocumentsSms, false, UserAlertsData.DocumentSubmited);

        await CalculateCheckboxState(DebtsEmail, true, UserAlertsData.NewDebt, UserAlertsData.ExpDueDateDebt);

        await CalculateCheckboxState(DebtsSms, false, UserAlertsData.NewDebt, UserAlertsData.ExpDueDateDebt);

        await CalculateCheckboxState(BillsEmail, true, UserAlertsData.NewEbill, UserAlertsData.ExpDueDateEbill);

        await CalculateCheckboxState(BillsSms, false, UserAlertsData.NewEbill, UserAlertsData.ExpDueDateEbill);

        await CalculateCheckboxState(PayrollEmail, true, UserAlertsData.UploadedPayRollPaymentRcpts, UserAlertsData.UploadedPayRollPeriods);

        await CalculateCheckboxState(PayrollSms, false, UserAlertsData.UploadedPayRollPaymentRcpts, UserAlertsData.UploadedPayRollPeriods);
    }

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
