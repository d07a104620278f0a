/*
 * Renders one selectable supplier row for a stepper: a logo, the supplier's title, a warning
 * tooltip shown only when the supplier is inactive, and a radio input in the group named by
 * GroupName. OnParametersSet recomputes the tooltip text, logo path and alt text whenever
 * parameters arrive, taking the logo folder from the current theme mode. Choosing the radio runs
 * CheckboxChanged, which raises OnCompanySelected with the Company enum name, but only while
 * IsSupplierActive is true. Inactive rows are dimmed through CSS classes, show the tooltip and
 * give the radio a disabled state.
 */
using Common.Shared.AccServices.Enums.Supplier;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;
using QuateNor.Client.Components;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.StepperContent.Ebills
{
    public class SupplierCompaniesStepContent : ApplicationComponent
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Metronic.Components.Containers.Div>(0);
            __builder.AddComponentParameter(1, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FormValidation.Row }));
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Metronic.Components.Containers.Div>(3);
                __builder2.AddComponentParameter(4, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { FormValidation.Row }));
                __builder2.AddComponentParameter(5, "ExtraClasses", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>("fv-plugins-icon-container fv-plugins-bootstrap5-row-valid"));
                __builder2.AddAttribute(6, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenElement(7, "label");
                    // The label wraps both the descriptive spans and the radio input, so a click
                    // anywhere in the row targets the input; only active rows get the pointer
                    // cursor.
                    __builder3.AddAttribute(8, "class", "d-flex flex-stack mb-5 " + (IsSupplierActive ? "cursor-pointer" : ""));
                    __builder3.OpenComponent<global::Metronic.Components.Typography.Span>(9);
                    __builder3.AddComponentParameter(10, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Display.Flex, AlignItems.Center, Margin.End5 }));
                    __builder3.AddAttribute(11, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenElement(12, "span");
                        // An inactive supplier's logo is dimmed with opacity-25; an active one
                        // keeps only the base symbol classes.
                        __builder4.AddAttribute(13, "class", "symbol symbol-50px me-6 " + (!IsSupplierActive ? "opacity-25" : ""));
                        __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(14);
                        __builder4.AddComponentParameter(15, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Symbol.Small1x }));
                        __builder4.AddAttribute(16, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Metronic.Components.Containers.Img>(17);
                            // _logoAlt and _icon stay empty until OnParametersSet fills them, and
                            // they are not updated for companies outside its switch.
                            __builder5.AddComponentParameter(18, "Alt", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(_logoAlt));
                            __builder5.AddComponentParameter(19, "Src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(_icon));
                            __builder5.AddComponentParameter(20, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Width._75 }));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(21, "\r\n                ");
                        __builder4.OpenComponent<global::Metronic.Components.Typography.Span>(22);
                        __builder4.AddComponentParameter(23, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Display.Flex }));
                        __builder4.AddAttribute(24, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.OpenElement(25, "span");
                            // An inactive supplier's title is greyed with text-gray-400, matching
                            // the dimmed logo.
                            __builder5.AddAttribute(26, "class", "fw-bold fs-6 " + (!IsSupplierActive ? "text-gray-400" : ""));
                            __builder5.AddContent(27, Title);
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(28, "\r\n                    ");
                            __builder5.OpenComponent<global::Metronic.Components.Typography.Span>(29);
                            __builder5.AddComponentParameter(30, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Cursor.Default }));
                            __builder5.AddAttribute(31, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Metronic.Components.Forms.TooltipInfo>(32);
                                __builder6.AddComponentParameter(33, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Enum[]>(new Enum[] { Margin.StartSpace2, Cursor.Default }));
                                __builder6.AddComponentParameter(34, "TooltipKind", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.TooltipKind>(TooltipKind.Warning));
                                __builder6.AddComponentParameter(35, "TooltipIconFontSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Metronic.Enums.FontSize>(FontSize.Desktop13px));
                                // Visible is the negation of IsSupplierActive, so the warning
                                // tooltip built in OnParametersSet appears only on inactive rows.
                                __builder6.AddComponentParameter(36, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(!IsSupplierActive));
                                __builder6.AddComponentParameter(37, "Tooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(_tooltipInfo));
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
                    __builder3.AddMarkupContent(38, "\r\n            ");
                    __builder3.OpenComponent<global::Metronic.Components.Typography.Span>(39);
                    __builder3.AddComponentParameter(40, "ExtraClasses", "form-check form-check-custom form-check-solid");
                    __builder3.AddAttribute(41, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Metronic.Components.Forms.InputRadioCheck>(42);
                        __builder4.AddComponentParameter(43, "RadioGroupName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(GroupName));
                        // The radio's value is the enum member name from Company.ToString().
                        // Checked is always false, so this component never marks the radio as
                        // selected.
                        __builder4.AddComponentParameter(44, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Company.ToString()));
                        __builder4.AddComponentParameter(45, "Checked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(false));
                        // CheckboxChanged takes no argument, so
                        // EventCallback.Factory.Create<string> wraps it as a parameterless
                        // callback and the string sent by the input is discarded; the event
                        // payload comes from Company instead.
                        __builder4.AddComponentParameter(46, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, CheckboxChanged)));
                        // IsEnabled is a delegate, so InputRadioCheck reads the value of
                        // IsSupplierActive at the moment it calls it, not a copy taken when the
                        // row was built.
                        __builder4.AddComponentParameter(47, "IsEnabled", new Func<bool>(() => IsSupplierActive));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(48, "\r\n        ");
                    __builder3.OpenComponent<global::Metronic.Components.Containers.Div>(49);
                    // An empty container carrying the form-validation message classes; nothing is
                    // rendered into it here.
                    __builder3.AddComponentParameter(50, "ExtraClasses", "fv-plugins-message-container invalid-feedback");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Company selects the logo in OnParametersSet and supplies both the radio value and the
        /// OnCompanySelected payload.
        /// </summary>
        [Parameter]
        public Common.Shared.AccServices.Enums.Supplier.SupplierCompany Company { get; set; }
        [Parameter]
        public bool IsSupplierActive { get; set; }
        [Parameter]
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Raised with Company's enum name when an active row's radio changes; it is never raised
        /// for inactive rows.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnCompanySelected { get; set; }
        [Parameter]
        public string GroupName { get; set; } = null!;
        /// <summary>
        /// These three fields are derived state, reset by OnParametersSet from Title, Company and
        /// the theme mode, and read only during rendering.
        /// </summary>
        private string _tooltipInfo = string.Empty;
        private string _icon = string.Empty;
        private string _logoAlt = string.Empty;

        /// <summary>
        /// An inactive supplier produces no event. The returned task is already completed and does
        /// not wait for the parent's handler to finish.
        /// </summary>
        private Task CheckboxChanged()
        {
            if (IsSupplierActive)
            {
                // The payload is the enum member name, not Title or the alt text, so parents must
                // compare it with SupplierCompany names.
                OnCompanySelected.InvokeAsync(Company.ToString());
            }
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Only ThemeMode.Light chooses light-theme; any other mode falls through to
            // dark-theme. The mode is read again every time parameters are set.
            var themeFolder = KTTheme.GetMode() == ThemeMode.Light ? "light-theme" : "dark-theme";
            // Title is inserted into the localized inactive-supplier message with string.Format,
            // so the tooltip names the row's own supplier.
            _tooltipInfo = string.Format(LocalResources.sSupplierInactiveTooltip, Title);
            
            // Each case builds media/providers/{themeFolder}/<name>_logo.png plus matching alt
            // text; in light mode, for example, the path starts media/providers/light-theme/.
            // There is no default branch, so an unlisted Company keeps the previous _icon and
            // _logoAlt, which are empty strings on the first call.
            switch (Company)
            {
                case SupplierCompany.DEI:
                    _icon = $"media/providers/{themeFolder}/deh_logo.png";
                    _logoAlt = "Dei-logo";
                    break;
                case SupplierCompany.Zenith:
                    _icon = $"media/providers/{themeFolder}/zenith_logo.png";
                    _logoAlt = "Zenith-logo";
                    break;
                case SupplierCompany.Protergia:
                    _icon = $"media/providers/{themeFolder}/protergia_logo.png";
                    _logoAlt = "Protergia-logo";
                    break;
                case SupplierCompany.Cosmote:
                    _icon = $"media/providers/{themeFolder}/cosmote_logo.png";
                    _logoAlt = "Cosmote-logo";
                    break;
                case SupplierCompany.Nova:
                    _icon = $"media/providers/{themeFolder}/nova_logo.png";
                    _logoAlt = "Nova-logo";
                    break;
                case SupplierCompany.Vodafone:
                    _icon = $"media/providers/{themeFolder}/vodafone_logo.png";
                    _logoAlt = "Vodafone-logo";
                    break;
                case SupplierCompany.Eyath:
                    _icon = $"media/providers/{themeFolder}/eyath_logo.png";
                    _logoAlt = "Eyath-logo";
                    break;
                case SupplierCompany.WattVolt:
                    _icon = $"media/providers/{themeFolder}/wattvolt_logo.png";
                    _logoAlt = "Watt+Volt-logo";
                    break;
                case SupplierCompany.Heron:
                    _icon = $"media/providers/{themeFolder}/heron_logo.png";
                    _logoAlt = "Heron-logo";
                    break;
            }
        }
    }
}
