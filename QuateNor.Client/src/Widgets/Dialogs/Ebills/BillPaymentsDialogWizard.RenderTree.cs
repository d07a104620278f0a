/*
 * Builds the whole bill payment wizard as one modal dialog: a five-step stepper goes in the dialog
 * body and the navigation buttons go in its footer. Every value shown is read from fields of the
 * partial class at render time, such as _currentStep, the loading and status flags, the form
 * values and the payment details. Code-behind therefore moves the wizard by changing fields and
 * re-rendering, not by editing the tree. Step 1 reports the connection check, step 2 collects
 * account, amount, payer name and any extra fields the service defines, step 3 repeats them
 * read-only with the commission, step 4 takes a six-digit code against a countdown, and step 5
 * shows the receipt. User input flows back through ValueChanged lambdas, OnSelect and named
 * handlers, while reference captures hand the inputs, buttons and dialog back to code-behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using global::Metronic.Components.Forms;
using global::Metronic.Components.Forms.Validations;
using global::Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using QuateNor.Shared;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Dialogs.Ebills
{
    public partial class BillPaymentsDialogWizard : global::Metronic.Components.KTComponent, IDisposable
    {
        /// <summary>
        /// Builds the five-step payment wizard inside one modal dialog. The integer passed to each
        /// Open/Add call is a sequence number that Blazor uses to match elements between renders.
        /// Each number must stay unique and fixed for its call site, and must not be computed at
        /// run time. Renumbering or reusing one makes the diff treat elements as new, so component
        /// state and captured references are lost.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Dialog is the single root of this tree. The stepper goes in its Body fragment and
            // the buttons in its Footer fragment, and the reference captured at the end of the
            // method points at this same instance.
            __builder.OpenComponent<Metronic.Components.Modals.Dialog>(0);
            // Id comes from the base KTComponent, so the modal's Id follows the wizard's own Id.
            // Two wizards on one page given the same Id would produce two dialogs with the same
            // Id.
            __builder.AddComponentParameter(1, "Id", base.Id);
            // The dialog is given both a large modal size and a 70% width class. Both must be kept
            // together for the layout.
            __builder.AddComponentParameter(2, "Classes", new Enum[2] { ModalSize.ModalLg, WidthMax.Width70 });
            // Scrollable is turned on. Step 2 can grow by any number of extra fields from the
            // service, so the body height is not bounded by this markup.
            __builder.AddComponentParameter(3, "Scrollable", true);
            // The header stays the same localized text on every step. Per-step wording comes from
            // the nav titles and from _title and _subTitle further down.
            __builder.AddComponentParameter(4, "HeaderText", LocalResources.sPayment);
            __builder.AddComponentParameter(5, "Centered", true);
            // The backdrop is disabled, so a click outside the dialog does not dismiss a payment
            // in progress. Closing goes through OnCancel or the footer buttons.
            __builder.AddComponentParameter(6, "DisableBackdrop", true);
            // Cancellation is passed as a Func<Task<bool>> rather than an EventCallback, so the
            // dialog can await CancelForm and use its bool result.
            __builder.AddComponentParameter(7, "OnCancel", (Func<Task<bool>>)CancelForm);
            // ClearDataOnClose runs when the dialog has finished hiding. Wizard state is reset
            // there, not at the moment cancel is clicked.
            __builder.AddComponentParameter(8, "OnHidden", EventCallback.Factory.Create(this, ClearDataOnClose));
            // The Body fragment is rebuilt on every render of the wizard. All five ContentStep
            // blocks are emitted each time, each tagged with its own StepNumber, and nothing in
            // this fragment skips a step based on _currentStep.
            __builder.AddAttribute(9, "Body", (RenderFragment)delegate (RenderTreeBuilder __builder2)
            {
                // The current step is cascaded by name so the stepper parts below can read it
                // without explicit parameters. Any receiver must use the same name, "CurrentStep",
                // or it will not get the value.
                __builder2.OpenComponent<CascadingValue<int>>(10);
                __builder2.AddComponentParameter(11, "Name", "CurrentStep");
                // A new value here re-renders every step block below. Changing _currentStep is
                // what moves the wizard forward or back.
                __builder2.AddComponentParameter(12, "Value", _currentStep);
                // The cascading value's ChildContent wraps the whole stepper, so NavStep and
                // ContentStep components at any depth below can receive CurrentStep.
                __builder2.AddComponentParameter(13, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder3)
                {
                    // The stepper holds two parts in order: first the navigation list of five
                    // NavStep entries, then StepperContent with the five ContentStep blocks.
                    __builder3.OpenComponent<Metronic.Components.Stepper.Stepper>(14);
                    __builder3.AddComponentParameter(15, "Classes", new Enum[1] { FlexDirection.FlexRowFluid });
                    __builder3.AddAttribute(16, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder4)
                    {
                        // Four nav titles come from LocalResources, but step 1's title is a
                        // literal string, so it reads the same in every language.
                        __builder4.OpenComponent<Metronic.Components.Stepper.StepperNav>(17);
                        // Width.W100 appears twice, and two JustifyContent values conflict. What
                        // the browser shows depends on the order in which the CSS classes are
                        // applied.
                        __builder4.AddComponentParameter(18, "Classes", new Enum[5]
                        {
                            Width.W100,
                            JustifyContent.JustifyContentCenter,
                            JustifyContent.JustifyContentStart,
                            Width.W100,
                            Width.W300px
                        });
                        __builder4.AddAttribute(19, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder5)
                        {
                            __builder5.OpenComponent<Metronic.Components.Stepper.NavStep>(20);
                            // Every NavStep gets the same end margin, so the five entries stay
                            // evenly spaced however long their localized titles are.
                            __builder5.AddComponentParameter(21, "Classes", new Enum[1] { Margin.MarginEnd5 });
                            // StepNumber values 1 to 5 in the nav must match the StepNumber of the
                            // ContentStep with the same content further down. The footer button
                            // rules also assume these numbers.
                            __builder5.AddComponentParameter(22, "StepNumber", 1);
                            __builder5.AddComponentParameter(23, "StepTitle", "EpsilonPay");
                            __builder5.AddComponentParameter(24, "StepDescription", LocalResources.sEpsilonPayCheckingConnection);
                            __builder5.CloseComponent();
                            // Whitespace strings like this one are text nodes between sibling
                            // components. They have no visual role here, but each takes its own
                            // sequence number, which must stay distinct from its neighbours'.
                            __builder5.AddMarkupContent(25, "\r\n                    ");
                            __builder5.OpenComponent<Metronic.Components.Stepper.NavStep>(26);
                            __builder5.AddComponentParameter(27, "Classes", new Enum[1] { Margin.MarginEnd5 });
                            __builder5.AddComponentParameter(28, "StepNumber", 2);
                            __builder5.AddComponentParameter(29, "StepTitle", LocalResources.sData);
                            __builder5.AddComponentParameter(30, "StepDescription", LocalResources.sEpsilonPayRegisterPaymentDetails);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(31, "\r\n                    ");
                            __builder5.OpenComponent<Metronic.Components.Stepper.NavStep>(32);
                            __builder5.AddComponentParameter(33, "Classes", new Enum[1] { Margin.MarginEnd5 });
                            // Nav step 3 pairs with the preview block, which shows either a
                            // validating spinner or the disabled summary fields.
                            __builder5.AddComponentParameter(34, "StepNumber", 3);
                            __builder5.AddComponentParameter(35, "StepTitle", LocalResources.sPreview);
                            __builder5.AddComponentParameter(36, "StepDescription", LocalResources.sEpsilonPayDataValidation);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(37, "\r\n                    ");
                            __builder5.OpenComponent<Metronic.Components.Stepper.NavStep>(38);
                            __builder5.AddComponentParameter(39, "Classes", new Enum[1] { Margin.MarginEnd5 });
                            __builder5.AddComponentParameter(40, "StepNumber", 4);
                            // Nav step 4 pairs with the six single-digit code boxes, the countdown
                            // and the resend link in ContentStep 4.
                            __builder5.AddComponentParameter(41, "StepTitle", LocalResources.sConfirmation);
                            __builder5.AddComponentParameter(42, "StepDescription", LocalResources.sEpsilonPayInsertOtp);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(43, "\r\n                    ");
                            __builder5.OpenComponent<Metronic.Components.Stepper.NavStep>(44);
                            __builder5.AddComponentParameter(45, "Classes", new Enum[1] { Margin.MarginEnd5 });
                            __builder5.AddComponentParameter(46, "StepNumber", 5);
                            // Nav step 5 pairs with the receipt block, which shows a spinner until
                            // _isStep5ContentLoading turns false.
                            __builder5.AddComponentParameter(47, "StepTitle", LocalResources.sCompleted);
                            // Only step 5 is marked final.
                            __builder5.AddComponentParameter(48, "IsFinalStep", true);
                            __builder5.AddComponentParameter(49, "StepDescription", LocalResources.sEpsilonPayPaymentCompletion);
                            __builder5.CloseComponent();
                        });
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(50, "\r\n                ");
                        // The five ContentStep blocks below are siblings in one fragment. Several
                        // fields appear in more than one step: _title, _subTitle, _supplierIcon,
                        // _selectedIban, ClientName, RfCode and _commissionValue. One assignment
                        // in code-behind therefore updates every step that shows it.
                        __builder4.OpenComponent<Metronic.Components.Stepper.StepperContent>(51);
                        __builder4.AddComponentParameter(52, "Classes", new Enum[4]
                        {
                            Padding.PaddingXl10,
                            Padding.Py50,
                            Padding.PaddingXl10,
                            Padding.Px90
                        });
                        __builder4.AddAttribute(53, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder5)
                        {
                            // Step 1 stacks two areas in a fixed-height column. The upper one
                            // holds status text, action buttons and the error message, and the
                            // lower one holds the two spinner states.
                            __builder5.OpenComponent<Metronic.Components.Stepper.ContentStep>(54);
                            __builder5.AddComponentParameter(55, "StepNumber", 1);
                            __builder5.AddAttribute(56, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder6)
                            {
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(57);
                                __builder6.AddComponentParameter(58, "Classes", new Enum[3]
                                {
                                    Display.Flex,
                                    FlexDirection.Flex_Column,
                                    Height.Height_100px
                                });
                                __builder6.AddAttribute(59, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(60);
                                    __builder7.AddComponentParameter(61, "Classes", new Enum[4]
                                    {
                                        Display.Flex,
                                        FlexDirection.Flex_Column,
                                        AlignItems.Align_Items_Center,
                                        JustifyContent.JustifyContentCenter
                                    });
                                    __builder7.AddAttribute(62, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        // Step 1 has three mutually exclusive states. This block
                                        // shows the status title, subtitle and action buttons when
                                        // the user is not yet validated and no check is running.
                                        // The block below shows the spinner while the check runs,
                                        // and the last shows the success message once validated.
                                        if (!_isUserActivatedAndValidated && !_isSpinnerLoading)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Containers.Div>(63);
                                            __builder8.AddComponentParameter(64, "Classes", new Enum[4]
                                            {
                                                Display.Flex,
                                                FlexDirection.Flex_Column,
                                                TextPosition.TextCenter,
                                                AlignItems.Align_Items_Center
                                            });
                                            __builder8.AddAttribute(65, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                __builder9.OpenComponent<Metronic.Components.Typography.H3>(66);
                                                __builder9.AddComponentParameter(67, "Classes", new Enum[5]
                                                {
                                                    FontWeight.SemiBold,
                                                    Display.Flex,
                                                    TextPosition.TextCenter,
                                                    TextColor.TextDark,
                                                    Margin.MarginBottom1
                                                });
                                                __builder9.AddAttribute(68, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    // _title and _subTitle are added as plain strings,
                                                    // so any markup in them is encoded, not interpreted.
                                                    // Steps 2 and 3 show the same two fields, so text
                                                    // set for step 1 also shows there until it is
                                                    // changed.
                                                    __builder10.AddContent(69, _title);
                                                });
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(70, "\r\n                                        ");
                                                __builder9.OpenComponent<Metronic.Components.Containers.Div>(71);
                                                __builder9.AddComponentParameter(72, "Classes", new Enum[4]
                                                {
                                                    TextPosition.TextCenter,
                                                    TextColor.TextGray600,
                                                    FontWeight.Normal,
                                                    Margin.MarginBottom1
                                                });
                                                __builder9.AddAttribute(73, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    __builder10.AddContent(74, _subTitle);
                                                });
                                                __builder9.CloseComponent();
                                            });
                                            __builder8.CloseComponent();
                                            // More than one of the three action groups can show at
                                            // once if more than one flag is set. Each group is
                                            // gated only by its own flag.
                                            if (_needActionForModule)
                                            {
                                                // Example: not validated, not loading, with both the
                                                // module flag and the credentials flag set. Step 1
                                                // then shows the title, subtitle and two button
                                                // rows, with the module row first. If the loading
                                                // flag is then set, all of it disappears and only
                                                // the connecting spinner shows in the lower area.
                                                __builder8.OpenComponent<Metronic.Components.Containers.Div>(75);
                                                __builder8.AddComponentParameter(76, "Classes", new Enum[3]
                                                {
                                                    Display.Flex,
                                                    FlexDirection.FlexRow,
                                                    JustifyContent.JustifyContentCenter
                                                });
                                                __builder8.AddAttribute(77, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                                {
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(78);
                                                    // NavigateToModulePayment is bound with
                                                    // EventCallback<Button>, so it receives the Button
                                                    // that was clicked as its argument.
                                                    __builder9.AddComponentParameter(79, "OnClick", EventCallback.Factory.Create<Button>(this, NavigateToModulePayment));
                                                    __builder9.AddComponentParameter(80, "Color", (ButtonColor?)ButtonColor.Primary);
                                                    __builder9.AddComponentParameter(81, "Classes", new Enum[1] { Margin.MarginEnd3 });
                                                    __builder9.AddAttribute(82, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(83, LocalResources.sEpsilonPayActivateModule);
                                                    });
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(84, "\r\n                                            ");
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(85);
                                                    // The learn-more handler is an inline Action with no
                                                    // parameters wrapped as EventCallback<Button>, so
                                                    // the Button argument the control passes is ignored.
                                                    __builder9.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<Button>(this, (Action)delegate
                                                    {
                                                        // The external page opens in a new tab with
                                                        // noreferrer and noopener. The new tab gets no
                                                        // referrer and no handle back to this window.
                                                        base.JS.InvokeVoid("window.open", LearnMoreUrl, "_blank", "noreferrer", "noopener");
                                                    }));
                                                    __builder9.AddComponentParameter(87, "Color", (ButtonColor?)ButtonColor.Link);
                                                    __builder9.AddComponentParameter(88, "ActiveColor", (ButtonActiveColor?)ButtonActiveColor.Primary);
                                                    __builder9.AddAttribute(89, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(90, LocalResources.sEpsilonPayLearnMore);
                                                    });
                                                    __builder9.CloseComponent();
                                                });
                                                __builder8.CloseComponent();
                                            }
                                            // Neither button in this row changes any field read by
                                            // this tree. The wizard stays on step 1 with the same
                                            // flags until code-behind updates them and renders
                                            // again.
                                            if (_needActionForEpsilonPay)
                                            {
                                                __builder8.OpenComponent<Metronic.Components.Containers.Div>(91);
                                                __builder8.AddComponentParameter(92, "Classes", new Enum[3]
                                                {
                                                    Display.Flex,
                                                    FlexDirection.FlexRow,
                                                    JustifyContent.JustifyContentCenter
                                                });
                                                __builder8.AddAttribute(93, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                                {
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(94);
                                                    __builder9.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<Button>(this, (Action)delegate
                                                    {
                                                        // This button opens the service's login page in a
                                                        // new tab, with the same window.open options as the
                                                        // learn-more link.
                                                        base.JS.InvokeVoid("window.open", EpsilonPayLoginUrl, "_blank", "noreferrer", "noopener");
                                                    }));
                                                    __builder9.AddComponentParameter(96, "Color", (ButtonColor?)ButtonColor.Primary);
                                                    __builder9.AddComponentParameter(97, "Classes", new Enum[1] { Margin.MarginEnd3 });
                                                    __builder9.AddAttribute(98, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(99, LocalResources.sEpsilonPayLogin);
                                                    });
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(100, "\r\n                                            ");
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(101);
                                                    __builder9.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create<Button>(this, (Action)delegate
                                                    {
                                                        // All three action rows open the same LearnMoreUrl,
                                                        // so changing that one value changes every
                                                        // learn-more link on step 1.
                                                        base.JS.InvokeVoid("window.open", LearnMoreUrl, "_blank", "noreferrer", "noopener");
                                                    }));
                                                    __builder9.AddComponentParameter(103, "Color", (ButtonColor?)ButtonColor.Link);
                                                    __builder9.AddComponentParameter(104, "ActiveColor", (ButtonActiveColor?)ButtonActiveColor.Primary);
                                                    __builder9.AddAttribute(105, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(106, LocalResources.sEpsilonPayLearnMore);
                                                    });
                                                    __builder9.CloseComponent();
                                                });
                                                __builder8.CloseComponent();
                                            }
                                            // This third row is the only one whose primary button
                                            // stays inside the app instead of opening a new
                                            // browser tab.
                                            if (_needCredentialsForEpsilonPay)
                                            {
                                                __builder8.OpenComponent<Metronic.Components.Containers.Div>(107);
                                                __builder8.AddComponentParameter(108, "Classes", new Enum[3]
                                                {
                                                    Display.Flex,
                                                    FlexDirection.FlexRow,
                                                    JustifyContent.JustifyContentCenter
                                                });
                                                __builder8.AddAttribute(109, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                                {
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(110);
                                                    // If TenantStateService.TaxpayerId is, for example,
                                                    // 42, the target is "/account/overview/42". A null
                                                    // id interpolates as an empty string, giving
                                                    // "/account/overview/".
                                                    __builder9.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<Button>(this, (Action)delegate
                                                    {
                                                        // Credentials are entered on the account overview
                                                        // page of the current taxpayer. This navigates away
                                                        // inside the app instead of opening a new tab.
                                                        Navigation.NavigateTo($"/account/overview/{TenantStateService.TaxpayerId}");
                                                    }));
                                                    __builder9.AddComponentParameter(112, "Color", (ButtonColor?)ButtonColor.Primary);
                                                    __builder9.AddComponentParameter(113, "Classes", new Enum[1] { Margin.MarginEnd3 });
                                                    __builder9.AddAttribute(114, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(115, LocalResources.sEpsilonPayInsertCredentials);
                                                    });
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(116, "\r\n                                            ");
                                                    __builder9.OpenComponent<Metronic.Components.Forms.Button>(117);
                                                    __builder9.AddComponentParameter(118, "OnClick", EventCallback.Factory.Create<Button>(this, (Action)delegate
                                                    {
                                                        base.JS.InvokeVoid("window.open", LearnMoreUrl, "_blank", "noreferrer", "noopener");
                                                    }));
                                                    __builder9.AddComponentParameter(119, "Color", (ButtonColor?)ButtonColor.Link);
                                                    __builder9.AddComponentParameter(120, "ActiveColor", (ButtonActiveColor?)ButtonActiveColor.Primary);
                                                    __builder9.AddAttribute(121, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                    {
                                                        __builder10.AddContent(122, LocalResources.sEpsilonPayLearnMore);
                                                    });
                                                    __builder9.CloseComponent();
                                                });
                                                __builder8.CloseComponent();
                                            }
                                        }
                                        // This error block is outside the activation check. Any
                                        // non-empty _epsilonPayUserException is shown under the
                                        // status or spinner, whatever the validation state. An
                                        // empty string or null hides it.
                                        if (!string.IsNullOrEmpty(_epsilonPayUserException))
                                        {
                                            // The error area pairs a fixed localized heading with
                                            // the message text itself in the paragraph below it.
                                            __builder8.OpenComponent<Metronic.Components.Containers.Div>(123);
                                            __builder8.AddComponentParameter(124, "Classes", new Enum[5]
                                            {
                                                Display.Flex,
                                                FlexDirection.Flex_Column,
                                                TextPosition.TextCenter,
                                                AlignItems.Align_Items_Center,
                                                Margin.MarginBottom1
                                            });
                                            __builder8.AddAttribute(125, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                __builder9.OpenComponent<Metronic.Components.Typography.Span>(126);
                                                __builder9.AddComponentParameter(127, "Classes", new Enum[3]
                                                {
                                                    FontSize.Fs_2x,
                                                    FontWeight.SemiBold,
                                                    Margin.MarginBottom1
                                                });
                                                __builder9.AddAttribute(128, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    __builder10.AddContent(129, LocalResources.sSthWentWrong);
                                                });
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(130, "\r\n                                        ");
                                                __builder9.OpenComponent<Metronic.Components.Typography.Paragraph>(131);
                                                __builder9.AddComponentParameter(132, "Classes", new Enum[4]
                                                {
                                                    TextColor.TextDarkIssValue,
                                                    FontSize.Fs_4x,
                                                    Margin.MarginBottom10,
                                                    Margin.MarginBottom3
                                                });
                                                __builder9.AddAttribute(133, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    // The message is added as text, so any HTML inside
                                                    // the service's message is encoded and shown
                                                    // literally.
                                                    __builder10.AddContent(134, _epsilonPayUserException);
                                                });
                                                __builder9.CloseComponent();
                                            });
                                            __builder8.CloseComponent();
                                        }
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(135, "\r\n                            ");
                                    // The lower area grows to fill the column and centres
                                    // whichever spinner block is active. When the user is not
                                    // validated and no check is running, it renders empty.
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(136);
                                    __builder7.AddComponentParameter(137, "Classes", new Enum[6]
                                    {
                                        Display.Flex,
                                        FlexDirection.Flex_Column,
                                        JustifyContent.JustifyContentCenter,
                                        AlignItems.Align_Items_Center,
                                        FlexGrow._1,
                                        Margin.MarginBottom5
                                    });
                                    __builder7.AddAttribute(138, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        // The spinner shows only while the connection check runs
                                        // and the user is not yet validated.
                                        if (!_isUserActivatedAndValidated && _isSpinnerLoading)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Containers.Div>(139);
                                            __builder8.AddComponentParameter(140, "Classes", new Enum[4]
                                            {
                                                Display.Flex,
                                                FlexDirection.Flex_Column,
                                                JustifyContent.JustifyContentCenter,
                                                AlignItems.Align_Items_Center
                                            });
                                            __builder8.AddAttribute(141, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                __builder9.OpenComponent<Metronic.Components.Containers.Div>(142);
                                                __builder9.AddComponentParameter(143, "Classes", new Enum[5]
                                                {
                                                    Margin.MarginBottom1,
                                                    TextColor.TextDarkIssValue,
                                                    FontWeight.SemiBold,
                                                    FontSize.Fs_2x,
                                                    TextPosition.TextCenter
                                                });
                                                __builder9.AddAttribute(144, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    __builder10.AddContent(145, LocalResources.sEpsilonPayConnecting);
                                                });
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(146, "\r\n                                        ");
                                                __builder9.OpenComponent<Metronic.Components.Containers.Div>(147);
                                                // The spinner is an empty Div styled as a large
                                                // border spinner. It has no handler or timer and
                                                // disappears only when a later render finds its
                                                // condition false.
                                                __builder9.AddComponentParameter(148, "Classes", new Enum[2]
                                                {
                                                    Spinner.Border_Large,
                                                    TextColor.TextPrimary
                                                });
                                                __builder9.CloseComponent();
                                            });
                                            __builder8.CloseComponent();
                                        }
                                        // Once validated, the success message is shown with a
                                        // spinner as well, while the wizard goes on to the next
                                        // step.
                                        if (_isUserActivatedAndValidated)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Containers.Div>(149);
                                            __builder8.AddComponentParameter(150, "Classes", new Enum[4]
                                            {
                                                Display.Flex,
                                                FlexDirection.Flex_Column,
                                                JustifyContent.JustifyContentCenter,
                                                AlignItems.Align_Items_Center
                                            });
                                            __builder8.AddAttribute(151, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                __builder9.OpenComponent<Metronic.Components.Containers.Div>(152);
                                                __builder9.AddComponentParameter(153, "Classes", new Enum[6]
                                                {
                                                    Margin.MarginBottom1,
                                                    TextColor.TextDarkIssValue,
                                                    FontWeight.SemiBold,
                                                    FontSize.Fs_2x,
                                                    TextPosition.TextCenter,
                                                    Width.W800px
                                                });
                                                __builder9.AddAttribute(154, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    __builder10.AddContent(155, LocalResources.sEpsilonPaySuccessfullyConnected);
                                                });
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(156, "\r\n                                        ");
                                                // No timer or handler is attached to this success
                                                // spinner. Leaving step 1 is left to code-behind
                                                // changing _currentStep.
                                                __builder9.OpenComponent<Metronic.Components.Containers.Div>(157);
                                                __builder9.AddComponentParameter(158, "Classes", new Enum[2]
                                                {
                                                    Spinner.Border_Large,
                                                    TextColor.TextPrimary
                                                });
                                                __builder9.CloseComponent();
                                            });
                                            __builder8.CloseComponent();
                                        }
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                            });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(159, "\r\n                    ");
                            // Step 2 is the data entry form. It has a header with the supplier
                            // icon and titles, then either the loading panel or the fixed form
                            // fields, then one field for each extra input from the service.
                            __builder5.OpenComponent<Metronic.Components.Stepper.ContentStep>(160);
                            __builder5.AddComponentParameter(161, "StepNumber", 2);
                            __builder5.AddAttribute(162, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder6)
                            {
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(163);
                                __builder6.AddComponentParameter(164, "Classes", new Enum[3]
                                {
                                    Display.Flex,
                                    AlignItems.Align_Items_Center,
                                    Margin.MarginBottom1
                                });
                                __builder6.AddAttribute(165, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(166);
                                    __builder7.AddComponentParameter(167, "Classes", new Enum[4]
                                    {
                                        Symbol.SymbolSquare2,
                                        SymbolSize.SymbolSize50px,
                                        BackgroundColor.BackgroundRedLight4,
                                        Margin.MarginEnd5
                                    });
                                    __builder7.AddAttribute(168, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Typography.Span>(169);
                                        __builder8.AddComponentParameter(170, "Classes", new Enum[2]
                                        {
                                            Symbol.SymbolLabel,
                                            BackgroundColor.BackgroundRedLight4
                                        });
                                        __builder8.AddAttribute(171, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            // _supplierIcon is cast to MarkupString, so its text
                                            // is inserted as raw HTML without encoding. It must
                                            // hold markup, not plain text.
                                            __builder9.AddContent(172, (MarkupString)_supplierIcon);
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(173, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(174);
                                    __builder7.AddAttribute(175, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Typography.Span>(176);
                                        __builder8.AddComponentParameter(177, "Classes", new Enum[5]
                                        {
                                            FontSize.Fs_4x,
                                            FontWeight.SemiBold,
                                            TextColor.TextDark,
                                            Margin.Mr_1,
                                            TextWrap.Normal
                                        });
                                        __builder8.AddAttribute(178, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(179, _title);
                                        });
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(180, "\r\n                                ");
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(181);
                                        __builder8.AddComponentParameter(182, "Classes", new Enum[4]
                                        {
                                            FontWeight.Normal,
                                            FontSize.Fs_3x,
                                            TextColor.TextMuted,
                                            TextWrap.Normal
                                        });
                                        __builder8.AddAttribute(183, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(184, _subTitle);
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(185, "\r\n                        ");
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(186);
                                // The loading panel and the form fields below are all emitted
                                // together and switched by _isStep2ContentLoading through the
                                // Visible parameter. Only one of the two sides shows for a given
                                // value.
                                __builder6.AddComponentParameter(187, "Visible", _isStep2ContentLoading);
                                __builder6.AddComponentParameter(188, "Classes", new Enum[5]
                                {
                                    Display.Flex,
                                    FlexDirection.Flex_Column,
                                    JustifyContent.JustifyContentCenter,
                                    AlignItems.Align_Items_Center,
                                    Height.Height_100px
                                });
                                __builder6.AddAttribute(189, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(190);
                                    __builder7.AddComponentParameter(191, "Classes", new Enum[5]
                                    {
                                        Margin.MarginBottom1,
                                        TextColor.TextGray600,
                                        FontWeight.SemiBold,
                                        FontSize.Fs_2x,
                                        TextPosition.TextCenter
                                    });
                                    __builder7.AddAttribute(192, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(193, LocalResources.sEpsilonPayLoaderLoadingData);
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(194, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(195);
                                    __builder7.AddComponentParameter(196, "Classes", new Enum[2]
                                    {
                                        Spinner.Border_Large,
                                        TextColor.TextPrimary
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(197, "\r\n                        ");
                                // Each field container on step 2 carries its own Visible flag set
                                // to the negation of _isStep2ContentLoading, and the extra-input
                                // containers below repeat it. Any container that used a different
                                // expression would show during loading or stay hidden after it.
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(198);
                                __builder6.AddComponentParameter(199, "Visible", !_isStep2ContentLoading);
                                __builder6.AddComponentParameter(200, "Classes", new Enum[1] { Margin.MarginBottom1 });
                                __builder6.AddAttribute(201, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Forms.Label>(202);
                                    __builder7.AddComponentParameter(203, "Classes", new Enum[3]
                                    {
                                        FormControlStyle.Border_Radius_0,
                                        FontSize.Fs_4x,
                                        FontWeight.SemiBold
                                    });
                                    __builder7.AddAttribute(204, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(205, LocalResources.sIBANAccount);
                                        __builder8.AddContent(206, ":");
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(207, "\r\n                                ");
                                    // Select2 is generic over CustomIbanDisplay, so Datasource,
                                    // OnSelect and the captured _select2Iban reference must all
                                    // use that same item type.
                                    __builder7.OpenComponent<Metronic.Components.Forms.Select2<CustomIbanDisplay>>(208);
                                    __builder7.AddComponentParameter(209, "Classes", new Enum[1] { Height.Height_28px });
                                    // The dropdown lists _customIbanDisplay. A selection is
                                    // handled only through OnIbanChange; there is no two-way
                                    // binding.
                                    __builder7.AddComponentParameter(210, "Datasource", _customIbanDisplay);
                                    // OnIbanChange receives the chosen CustomIbanDisplay item
                                    // itself, not a string. Nothing in this markup writes
                                    // _selectedIban, which steps 3 and 5 display, so only handlers
                                    // outside this tree can set it.
                                    __builder7.AddComponentParameter(211, "OnSelect", EventCallback.Factory.Create<CustomIbanDisplay>(this, OnIbanChange));
                                    __builder7.AddComponentParameter(212, "Placeholder", LocalResources.sSelectIBAN);
                                    // Clearing is turned off, so after the first pick an account
                                    // stays selected. It can be changed but not emptied from the
                                    // control.
                                    __builder7.AddComponentParameter(213, "AllowClear", false);
                                    // Only one item can be chosen, and with the search box hidden
                                    // the user picks by scrolling the list.
                                    __builder7.AddComponentParameter(214, "AllowMultiple", false);
                                    __builder7.AddComponentParameter(215, "HideSearch", true);
                                    __builder7.AddComponentParameter(216, "DropDownWidth", WidthMin.Width450px);
                                    // DisableControl takes a delegate, so _isSelect2Disabled is
                                    // read each time the control checks it, not copied once at
                                    // render.
                                    __builder7.AddComponentParameter(217, "DisableControl", (Func<bool>)(() => _isSelect2Disabled));
                                    // The template holds @content, @subContent and @disabledClass
                                    // placeholders. The Select2 component fills them for each
                                    // CustomIbanDisplay item. These names must match what that
                                    // component replaces.
                                    __builder7.AddComponentParameter(218, "CustomTemplate", "\r\n\t\t\t\t\t\t\t                <div class=\"d-flex align-items-center\">\r\n\t\t\t\t\t\t\t\t                <div class=\"d-flex flex-column\">\r\n\t\t\t\t\t\t\t\t\t                <span class=\"fs-5 fw-bold lh-1\">@content</span>\r\n\t\t\t\t\t\t\t\t\t                <span class=\"@disabledClass fs-6\">@subContent</span>\r\n\t\t\t\t\t\t\t\t                </div>\r\n\t\t\t\t\t\t\t                </div>");
                                    // The captured reference lets code-behind drive the dropdown
                                    // directly, for example to reset it. It is reassigned on every
                                    // render that recreates the component.
                                    __builder7.AddComponentReferenceCapture(219, delegate (object __value)
                                    {
                                        _select2Iban = (Select2<CustomIbanDisplay>)__value;
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(220, "\r\n                                ");
                                    // The validation row sits directly under the dropdown, inside
                                    // the same Visible container, so account errors are hidden
                                    // together with the field while step 2 is loading.
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(221);
                                    __builder7.AddComponentParameter(222, "Classes", new Enum[4]
                                    {
                                        Display.Flex,
                                        AlignItems.Align_Items_Center,
                                        JustifyContent.JustifyContentBetween,
                                        Margin.MarginBottom1
                                    });
                                    __builder7.AddAttribute(223, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(224);
                                        __builder8.AddComponentParameter(225, "Classes", new Enum[2]
                                        {
                                            ClearFix.ClearFix_,
                                            Display.Block
                                        });
                                        __builder8.AddAttribute(226, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(227);
                                            // "IbanList" is the key _formValidationErrors must use
                                            // for account errors. A mismatch hides the message
                                            // silently.
                                            __builder9.AddComponentParameter(228, "For", "IbanList");
                                            // Every CustomValidationMessage on the form receives
                                            // the same _formValidationErrors field and shows only
                                            // the entry under its own For key.
                                            __builder9.AddComponentParameter(229, "ValidationErrors", _formValidationErrors);
                                            __builder9.CloseComponent();
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(230, "\r\n                        ");
                                // The amount uses the floating-label layout: the InputEdit comes
                                // first and its Label after it, inside a Form_floating container.
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(231);
                                __builder6.AddComponentParameter(232, "Classes", new Enum[1] { FormFloatingLabel.Form_floating });
                                __builder6.AddComponentParameter(233, "Visible", !_isStep2ContentLoading);
                                __builder6.AddAttribute(234, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(235);
                                    // BindValueOnInput updates Amount on each keystroke instead of
                                    // on blur. Validation and counters that read Amount therefore
                                    // see partial input.
                                    __builder7.AddComponentParameter(236, "BindValueOnInput", true);
                                    __builder7.AddComponentParameter(237, "Name", "Amount");
                                    __builder7.AddComponentParameter(238, "Placeholder", LocalResources.sPaymentAmount);
                                    __builder7.AddComponentParameter(239, "Classes", new Enum[2]
                                    {
                                        FormControlStyle.FormControlLg,
                                        Height.Height_28px
                                    });
                                    // Amount is bound as a string. Parsing and range checks happen
                                    // elsewhere, not in this markup.
                                    __builder7.AddComponentParameter(240, "Value", Amount);
                                    // The lambda writes the raw text into Amount. Amount can
                                    // therefore hold any partial or empty string typed so far, for
                                    // example "12," halfway through typing "12,50".
                                    __builder7.AddComponentParameter(241, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => Amount = __value));
                                    // _amountInput is null until the first render completes and is
                                    // reassigned whenever a new InputEdit instance is created at
                                    // this position.
                                    __builder7.AddComponentReferenceCapture(242, delegate (object __value)
                                    {
                                        _amountInput = (InputEdit)__value;
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(243, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Forms.Label>(244);
                                    __builder7.AddComponentParameter(245, "Classes", new Enum[1] { FormControlStyle.Border_Radius_0 });
                                    __builder7.AddAttribute(246, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(247, LocalResources.sPaymentAmount);
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(248, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(249);
                                    __builder7.AddComponentParameter(250, "Classes", new Enum[4]
                                    {
                                        Display.Flex,
                                        AlignItems.Align_Items_Center,
                                        JustifyContent.JustifyContentBetween,
                                        Margin.MarginBottom1
                                    });
                                    __builder7.AddAttribute(251, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(252);
                                        __builder8.AddComponentParameter(253, "Classes", new Enum[2]
                                        {
                                            ClearFix.ClearFix_,
                                            Display.Block
                                        });
                                        __builder8.AddAttribute(254, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(255);
                                            // "Amount" is the validation key for this field and
                                            // must match the key used when errors are added.
                                            __builder9.AddComponentParameter(256, "For", "Amount");
                                            __builder9.AddComponentParameter(257, "ValidationErrors", _formValidationErrors);
                                            __builder9.CloseComponent();
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(258, "\r\n \r\n                        ");
                                // The customer name block adds a character counter in an
                                // absolutely positioned Div, placed at the bottom right inside the
                                // same container as the input.
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(259);
                                __builder6.AddComponentParameter(260, "Classes", new Enum[1] { FormFloatingLabel.Form_floating });
                                __builder6.AddComponentParameter(261, "Visible", !_isStep2ContentLoading);
                                __builder6.AddAttribute(262, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(263);
                                    __builder7.AddComponentParameter(264, "BindValueOnInput", true);
                                    __builder7.AddComponentParameter(265, "Name", "ClientName");
                                    __builder7.AddComponentParameter(266, "Placeholder", LocalResources.sCustomerName);
                                    // The 30-character limit must stay the same as the "/30" shown
                                    // in the counter below.
                                    __builder7.AddComponentParameter(267, "MaxLength", 30);
                                    // Autocomplete is off for the name field, so the browser does
                                    // not offer saved entries.
                                    __builder7.AddComponentParameter(268, "Autocomplete", false);
                                    __builder7.AddComponentParameter(269, "Classes", new Enum[3]
                                    {
                                        FormControlStyle.FormControlLg,
                                        Position.Position_Relative,
                                        Height.Height_28px
                                    });
                                    __builder7.AddComponentParameter(270, "Value", ClientName);
                                    // Each keystroke updates ClientName through this lambda. The
                                    // counter below reads ClientName on render, so the count
                                    // follows the typing, for example from "11/30" to "12/30".
                                    __builder7.AddComponentParameter(271, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => ClientName = __value));
                                    __builder7.AddComponentReferenceCapture(272, delegate (object __value)
                                    {
                                        _clientNameInput = (InputEdit)__value;
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(273, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(274);
                                    __builder7.AddComponentParameter(275, "Classes", new Enum[5]
                                    {
                                        Position.Position_Absolute,
                                        PositionValue.Bottom_0,
                                        PositionValue.Right_10,
                                        Margin.MarginTop0,
                                        Margin.MarginEnd0
                                    });
                                    __builder7.AddAttribute(276, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        // A null name counts as 0. For example, a 12-character
                                        // name shows "12/30".
                                        __builder8.AddContent(277, ClientName?.Length ?? 0);
                                        __builder8.AddContent(278, "/30");
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(279, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Forms.Label>(280);
                                    __builder7.AddComponentParameter(281, "Classes", new Enum[1] { FormControlStyle.Border_Radius_0 });
                                    __builder7.AddAttribute(282, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(283, LocalResources.sCustomerName);
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(284, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(285);
                                    __builder7.AddComponentParameter(286, "Classes", new Enum[4]
                                    {
                                        Display.Flex,
                                        AlignItems.Align_Items_Center,
                                        JustifyContent.JustifyContentBetween,
                                        Margin.MarginBottom1
                                    });
                                    __builder7.AddAttribute(287, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(288);
                                        __builder8.AddComponentParameter(289, "Classes", new Enum[2]
                                        {
                                            ClearFix.ClearFix_,
                                            Display.Block
                                        });
                                        __builder8.AddAttribute(290, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(291);
                                            // "ClientName" is the validation key for the payer
                                            // name.
                                            __builder9.AddComponentParameter(292, "For", "ClientName");
                                            __builder9.AddComponentParameter(293, "ValidationErrors", _formValidationErrors);
                                            __builder9.CloseComponent();
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(294, "\r\n                        ");
                                // The payment code block has no validation message, unlike the
                                // account, amount and name blocks above it.
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(295);
                                __builder6.AddComponentParameter(296, "Classes", new Enum[1] { FormFloatingLabel.Form_floating });
                                __builder6.AddComponentParameter(297, "Visible", !_isStep2ContentLoading);
                                __builder6.AddAttribute(298, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(299);
                                    // RfCode is passed one-way with no ValueChanged, and the field
                                    // is never enabled. The user cannot edit the payment code; it
                                    // comes from code-behind.
                                    __builder7.AddComponentParameter(300, "Value", RfCode);
                                    __builder7.AddComponentParameter(301, "Required", true);
                                    __builder7.AddComponentParameter(302, "BindValueOnInput", true);
                                    __builder7.AddComponentParameter(303, "Name", "PaymentCode");
                                    __builder7.AddComponentParameter(304, "Placeholder", LocalResources.sPaymentCode);
                                    __builder7.AddComponentParameter(305, "Classes", new Enum[3]
                                    {
                                        FormControlStyle.FormControlLg,
                                        Margin.MarginBottom1,
                                        Height.Height_28px
                                    });
                                    // IsEnabled takes a delegate. Returning a constant false keeps
                                    // the field read-only on every render.
                                    __builder7.AddComponentParameter(306, "IsEnabled", (Func<bool>)(() => false));
                                    // _rfCodeInput gives code-behind a handle on the disabled
                                    // payment code input. Nothing in this tree reads it.
                                    __builder7.AddComponentReferenceCapture(307, delegate (object __value)
                                    {
                                        _rfCodeInput = (InputEdit)__value;
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(308, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Forms.Label>(309);
                                    // This label's "for" points to a fixed id that no field here
                                    // sets. Clicking the label does not focus the input.
                                    __builder7.AddComponentParameter(310, "for", "floatingInputValue");
                                    __builder7.AddAttribute(311, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(312, LocalResources.sPaymentCode);
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                // A null _extraInputs and an empty list are treated alike: no
                                // extra fields are rendered. The nullable flag guards Any()
                                // against null.
                                List<ExtraInputFieldsResponseDto> extraInputs = _extraInputs;
                                // The same null check appears again in step 3's block. Both copies
                                // must stay equivalent so the two steps list the same fields.
                                bool? hasExtraInputs;
                                if (extraInputs == null)
                                {
                                    hasExtraInputs = null;
                                }
                                else
                                {
                                    hasExtraInputs = extraInputs.Any();
                                }
                                if (hasExtraInputs.HasValue && hasExtraInputs.GetValueOrDefault())
                                {
                                    // PAYMENT_CODE and CUSTOMER_NAME are left out,
                                    // case-insensitively, because they already have their own
                                    // fields above. Entries with an empty name are dropped. The
                                    // rest are sorted by Description, so the on-screen order
                                    // follows the label text, not the order of the service.
                                    using (IEnumerator<ExtraInputFieldsResponseDto> enumerator = (from x in _extraInputs
                                                                                                  where !string.IsNullOrEmpty(x.Name) && !x.Name.Equals("PAYMENT_CODE", StringComparison.OrdinalIgnoreCase) && !x.Name.Equals("CUSTOMER_NAME", StringComparison.OrdinalIgnoreCase)
                                                                                                  orderby x.Description
                                                                                                  select x).GetEnumerator())
                                    {
                                        // Example: the service returns PAYMENT_CODE, Payment_Code,
                                        // CUSTOMER_NAME, REF_1 described "Reference" and NOTE_1
                                        // described "Comment". Only REF_1 and NOTE_1 remain,
                                        // rendered Comment first, then Reference. The sort uses
                                        // the default string comparer, so a null Description sorts
                                        // first, and items with equal Descriptions keep the
                                        // service's order.
                                        while (enumerator.MoveNext())
                                        {
                                            // extraInput is declared inside the loop, so each
                                            // lambda below captures its own field. Moving the
                                            // declaration outside the loop would make every
                                            // handler use the last field.
                                            ExtraInputFieldsResponseDto extraInput = enumerator.Current;
                                            if (extraInput != null && !string.IsNullOrEmpty(extraInput.Name))
                                            {
                                                // A new InputEdit is created on every render, but it
                                                // is only stored the first time a name is seen. It
                                                // is then replaced by the real component through the
                                                // reference capture below.
                                                InputEdit inputEditComponent = new InputEdit();
                                                // Rendering changes state here. The first render
                                                // that sees a field name adds it with an empty value
                                                // to _userInputList and to _inputEditComponents.
                                                // Later renders skip it, so values typed earlier are
                                                // not wiped. A second field with the same name
                                                // reuses the first entry and does not throw.
                                                if (!_inputEditComponents.ContainsKey(extraInput.Name) && !_userInputList.ContainsKey(extraInput.Name))
                                                {
                                                    // The empty string is the starting value for the
                                                    // field, and step 3 reads values from
                                                    // _userInputList. An extra field the user never
                                                    // touched therefore previews as blank.
                                                    _userInputList.Add(extraInput.Name, string.Empty);
                                                    // The placeholder InputEdit stored here is never
                                                    // rendered. It only holds the key until the
                                                    // reference capture below stores the live component.
                                                    _inputEditComponents.Add(extraInput.Name, inputEditComponent);
                                                }
                                                // Every extra field reuses sequence numbers 313 to
                                                // 341 inside this loop, so Blazor pairs them with
                                                // the previous render by position. Keeping the order
                                                // stable between renders keeps each InputEdit
                                                // instance attached to the same field.
                                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(313);
                                                __builder6.AddComponentParameter(314, "Classes", new Enum[1] { FormFloatingLabel.Form_floating });
                                                __builder6.AddComponentParameter(315, "Visible", !_isStep2ContentLoading);
                                                __builder6.AddAttribute(316, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                                {
                                                    __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(317);
                                                    // The DOM id equals the field name, so two extra
                                                    // fields with the same Name would share an id in the
                                                    // page.
                                                    __builder7.AddComponentParameter(318, "id", extraInput.Name);
                                                    // Changes go through OnExtraInputFieldChanged with
                                                    // the field name. Value is never passed in, so the
                                                    // displayed text is not re-pushed from
                                                    // _userInputList on render.
                                                    __builder7.AddComponentParameter(319, "ValueChanged", EventCallback.Factory.Create<string>(this, (string args) => OnExtraInputFieldChanged(extraInput.Name, args)));
                                                    __builder7.AddComponentParameter(320, "Required", true);
                                                    // The length limit comes from the service for each
                                                    // field. A value of 0 depends on how InputEdit
                                                    // treats it.
                                                    __builder7.AddComponentParameter(321, "MaxLength", extraInput.Length);
                                                    __builder7.AddComponentParameter(322, "BindValueOnInput", true);
                                                    // Name is used as the form name, the DOM id, the
                                                    // dictionary key and the validation key. All four
                                                    // must be the same string the service sent.
                                                    __builder7.AddComponentParameter(323, "Name", extraInput.Name);
                                                    // The service's Description serves three roles:
                                                    // placeholder, label text and sort key. A change in
                                                    // wording can move a field's position.
                                                    __builder7.AddComponentParameter(324, "Placeholder", extraInput.Description);
                                                    __builder7.AddComponentParameter(325, "Classes", new Enum[3]
                                                    {
                                                        FormControlStyle.FormControlLg,
                                                        Margin.MarginBottom1,
                                                        Height.Height_28px
                                                    });
                                                    // Captures run after the render that creates the
                                                    // component. During that first render,
                                                    // _inputEditComponents still holds the placeholder
                                                    // for a new field.
                                                    __builder7.AddComponentReferenceCapture(326, delegate (object __value)
                                                    {
                                                        _inputEditComponents[extraInput.Name] = (InputEdit)__value;
                                                    });
                                                    __builder7.CloseComponent();
                                                    __builder7.AddMarkupContent(327, "\r\n                                        ");
                                                    __builder7.OpenComponent<Metronic.Components.Forms.Label>(328);
                                                    // The label for each extra field points to the same
                                                    // fixed id, so no label is tied to its own input.
                                                    __builder7.AddComponentParameter(329, "For", "floatingInputValue");
                                                    __builder7.AddAttribute(330, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                                    {
                                                        __builder8.AddContent(331, extraInput.Description);
                                                    });
                                                    __builder7.CloseComponent();
                                                    __builder7.AddMarkupContent(332, "\r\n                                        ");
                                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(333);
                                                    __builder7.AddComponentParameter(334, "Classes", new Enum[4]
                                                    {
                                                        Display.Flex,
                                                        AlignItems.Align_Items_Center,
                                                        JustifyContent.JustifyContentBetween,
                                                        Margin.MarginBottom1
                                                    });
                                                    __builder7.AddAttribute(335, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                                    {
                                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(336);
                                                        __builder8.AddComponentParameter(337, "Classes", new Enum[2]
                                                        {
                                                            ClearFix.ClearFix_,
                                                            Display.Block
                                                        });
                                                        __builder8.AddAttribute(338, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                                        {
                                                            __builder9.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(339);
                                                            // Each extra field reports validation under its own
                                                            // Name. Errors must be added under the exact field
                                                            // name.
                                                            __builder9.AddComponentParameter(340, "For", extraInput.Name);
                                                            __builder9.AddComponentParameter(341, "ValidationErrors", _formValidationErrors);
                                                            __builder9.CloseComponent();
                                                        });
                                                        __builder8.CloseComponent();
                                                    });
                                                    __builder7.CloseComponent();
                                                });
                                                __builder6.CloseComponent();
                                            }
                                        }
                                    }
                                }
                            });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(342, "\r\n                    ");
                            // Step 3 is the preview: the same header as step 2, then either the
                            // validating spinner or five disabled summary fields, then the extra
                            // fields with the values entered on step 2.
                            __builder5.OpenComponent<Metronic.Components.Stepper.ContentStep>(343);
                            __builder5.AddComponentParameter(344, "StepNumber", 3);
                            __builder5.AddAttribute(345, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder6)
                            {
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(346);
                                __builder6.AddComponentParameter(347, "Classes", new Enum[3]
                                {
                                    Display.Flex,
                                    AlignItems.Align_Items_Center,
                                    Margin.MarginBottom1
                                });
                                __builder6.AddAttribute(348, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(349);
                                    __builder7.AddComponentParameter(350, "Classes", new Enum[4]
                                    {
                                        Symbol.SymbolSquare2,
                                        SymbolSize.SymbolSize50px,
                                        BackgroundColor.BackgroundRedLight4,
                                        Margin.MarginEnd5
                                    });
                                    __builder7.AddAttribute(351, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Typography.Span>(352);
                                        __builder8.AddComponentParameter(353, "Classes", new Enum[2]
                                        {
                                            Symbol.SymbolLabel,
                                            BackgroundColor.BackgroundRedLight4
                                        });
                                        __builder8.AddAttribute(354, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            // The supplier icon is inserted unencoded here as
                                            // well, and both steps read the same _supplierIcon.
                                            __builder9.AddContent(355, (MarkupString)_supplierIcon);
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(356, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(357);
                                    __builder7.AddAttribute(358, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Typography.Span>(359);
                                        __builder8.AddComponentParameter(360, "Classes", new Enum[5]
                                        {
                                            FontSize.Fs_4x,
                                            FontWeight.SemiBold,
                                            TextColor.TextDark,
                                            Margin.Mr_1,
                                            TextWrap.Normal
                                        });
                                        __builder8.AddAttribute(361, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(362, _title);
                                        });
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(363, "\r\n                                ");
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(364);
                                        __builder8.AddComponentParameter(365, "Classes", new Enum[4]
                                        {
                                            FontWeight.Normal,
                                            FontSize.Fs_3x,
                                            TextColor.TextMuted,
                                            TextWrap.Normal
                                        });
                                        __builder8.AddAttribute(366, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(367, _subTitle);
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                // While the preview is being validated only the spinner shows. The
                                // return leaves this fragment early, so the read-only extra-field
                                // list after the else block is skipped too, not just the summary
                                // fields.
                                if (_isStep3ContentLoading)
                                {
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(368);
                                    __builder6.AddComponentParameter(369, "Classes", new Enum[5]
                                    {
                                        Display.Flex,
                                        FlexDirection.Flex_Column,
                                        JustifyContent.JustifyContentCenter,
                                        AlignItems.Align_Items_Center,
                                        Height.Height_100px
                                    });
                                    __builder6.AddAttribute(370, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(371);
                                        __builder7.AddComponentParameter(372, "Classes", new Enum[5]
                                        {
                                            Margin.MarginBottom1,
                                            TextColor.TextGray600,
                                            FontWeight.SemiBold,
                                            FontSize.Fs_2x,
                                            TextPosition.TextCenter
                                        });
                                        __builder7.AddAttribute(373, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(374, LocalResources.sEpsilonPayLoaderValidatingData);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(375, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(376);
                                        __builder7.AddComponentParameter(377, "Classes", new Enum[2]
                                        {
                                            Spinner.Border_Large,
                                            TextColor.TextPrimary
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    return;
                                }
                                else
                                {
                                    // The summary fields use the InputGroup layout with a Label
                                    // parameter instead of the floating label used on step 2.
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(378);
                                    __builder6.AddComponentParameter(379, "Classes", new Enum[3]
                                    {
                                        InputGroup.InputGroup,
                                        InputGroup.InputGroupSm,
                                        Margin.MarginBottom1
                                    });
                                    __builder6.AddAttribute(380, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(381);
                                        __builder7.AddComponentParameter(382, "ControlType", FormControlType.Default);
                                        __builder7.AddComponentParameter(383, "Label", LocalResources.sIBANAccount);
                                        // "is-valid" gives each preview field the success styling
                                        // whatever its content. These fields only display data
                                        // that was already checked.
                                        __builder7.AddComponentParameter(384, "ExtraClasses", "is-valid");
                                        __builder7.AddComponentParameter(385, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                        __builder7.AddComponentParameter(386, "Placeholder", LocalResources.sIBANAccount);
                                        // Every preview field is disabled, so the ValueChanged
                                        // handlers on this step are not triggered by typing.
                                        __builder7.AddComponentParameter(387, "IsEnabled", (Func<bool>)(() => false));
                                        // The account shown is the string _selectedIban, not the
                                        // CustomIbanDisplay item the dropdown passed to
                                        // OnIbanChange.
                                        __builder7.AddComponentParameter(388, "Value", _selectedIban);
                                        __builder7.AddComponentParameter(389, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _selectedIban = __value));
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(390, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(391);
                                    __builder6.AddComponentParameter(392, "Classes", new Enum[3]
                                    {
                                        InputGroup.InputGroup,
                                        InputGroup.InputGroupSm,
                                        Margin.MarginBottom1
                                    });
                                    __builder6.AddAttribute(393, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(394);
                                        __builder7.AddComponentParameter(395, "ControlType", FormControlType.Default);
                                        __builder7.AddComponentParameter(396, "Label", LocalResources.sCustomerName);
                                        __builder7.AddComponentParameter(397, "ExtraClasses", "is-valid");
                                        __builder7.AddComponentParameter(398, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                        __builder7.AddComponentParameter(399, "Placeholder", LocalResources.sCustomerName);
                                        __builder7.AddComponentParameter(400, "IsEnabled", (Func<bool>)(() => false));
                                        // ClientName is the same field bound on step 2, so the
                                        // preview always shows the latest typed name without any
                                        // copy step.
                                        __builder7.AddComponentParameter(401, "Value", ClientName);
                                        __builder7.AddComponentParameter(402, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => ClientName = __value));
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(403, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(404);
                                    __builder6.AddComponentParameter(405, "Classes", new Enum[3]
                                    {
                                        InputGroup.InputGroup,
                                        InputGroup.InputGroupSm,
                                        Margin.MarginBottom1
                                    });
                                    __builder6.AddAttribute(406, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(407);
                                        __builder7.AddComponentParameter(408, "ControlType", FormControlType.Default);
                                        __builder7.AddComponentParameter(409, "Label", LocalResources.sPaymentAmount);
                                        __builder7.AddComponentParameter(410, "ExtraClasses", "is-valid");
                                        __builder7.AddComponentParameter(411, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                        __builder7.AddComponentParameter(412, "Placeholder", LocalResources.sPaymentAmount);
                                        __builder7.AddComponentParameter(413, "IsEnabled", (Func<bool>)(() => false));
                                        // The preview shows _step3FormatedAmount, a formatted
                                        // string, not the raw Amount typed on step 2.
                                        __builder7.AddComponentParameter(414, "Value", _step3FormatedAmount);
                                        // The lambda writes to _step3FormatedAmount, not Amount,
                                        // so the raw value from step 2 is never changed from the
                                        // preview.
                                        __builder7.AddComponentParameter(415, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _step3FormatedAmount = __value));
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(416, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(417);
                                    __builder6.AddComponentParameter(418, "Classes", new Enum[3]
                                    {
                                        InputGroup.InputGroup,
                                        InputGroup.InputGroupSm,
                                        Margin.MarginBottom1
                                    });
                                    __builder6.AddAttribute(419, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(420);
                                        __builder7.AddComponentParameter(421, "ControlType", FormControlType.Default);
                                        __builder7.AddComponentParameter(422, "Label", LocalResources.sCommissionTransaction);
                                        __builder7.AddComponentParameter(423, "ExtraClasses", "is-valid");
                                        __builder7.AddComponentParameter(424, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                        __builder7.AddComponentParameter(425, "Placeholder", LocalResources.sCommissionTransaction);
                                        __builder7.AddComponentParameter(426, "IsEnabled", (Func<bool>)(() => false));
                                        // _commissionValue is not entered by the user. It is a
                                        // string set outside this tree and shown again on the
                                        // receipt.
                                        __builder7.AddComponentParameter(427, "Value", _commissionValue);
                                        __builder7.AddComponentParameter(428, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _commissionValue = __value));
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(429, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(430);
                                    __builder6.AddComponentParameter(431, "Classes", new Enum[3]
                                    {
                                        InputGroup.InputGroup,
                                        InputGroup.InputGroupSm,
                                        Margin.MarginBottom1
                                    });
                                    __builder6.AddAttribute(432, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.InputEdit>(433);
                                        __builder7.AddComponentParameter(434, "ControlType", FormControlType.Default);
                                        __builder7.AddComponentParameter(435, "Label", LocalResources.sPaymentCode);
                                        __builder7.AddComponentParameter(436, "ExtraClasses", "is-valid");
                                        __builder7.AddComponentParameter(437, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                        __builder7.AddComponentParameter(438, "Placeholder", LocalResources.sPaymentCode);
                                        __builder7.AddComponentParameter(439, "IsEnabled", (Func<bool>)(() => false));
                                        // RfCode is the same value shown in the disabled field on
                                        // step 2. Both places bind it only for display.
                                        __builder7.AddComponentParameter(440, "Value", RfCode);
                                        __builder7.AddComponentParameter(441, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => RfCode = __value));
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                }
                                // This repeats the filter and sort from step 2, so the preview
                                // lists extra fields in the same order and leaves out the same two
                                // names.
                                List<ExtraInputFieldsResponseDto> extraInputs = _extraInputs;
                                bool? hasExtraInputs;
                                if (extraInputs == null)
                                {
                                    hasExtraInputs = null;
                                }
                                else
                                {
                                    hasExtraInputs = extraInputs.Any();
                                }
                                if (hasExtraInputs.HasValue && hasExtraInputs.GetValueOrDefault())
                                {
                                    using (IEnumerator<ExtraInputFieldsResponseDto> enumerator = (from x in _extraInputs
                                                                                                  where !string.IsNullOrEmpty(x.Name) && !x.Name.Equals("PAYMENT_CODE", StringComparison.OrdinalIgnoreCase) && !x.Name.Equals("CUSTOMER_NAME", StringComparison.OrdinalIgnoreCase)
                                                                                                  orderby x.Description
                                                                                                  select x).GetEnumerator())
                                    {
                                        while (enumerator.MoveNext())
                                        {
                                            ExtraInputFieldsResponseDto extraInput = enumerator.Current;
                                            if (extraInput != null && !string.IsNullOrEmpty(extraInput.Name))
                                            {
                                                // A field that never reached _userInputList, for
                                                // example one added to _extraInputs after step 2
                                                // rendered, shows as empty instead of throwing.
                                                string currentValue = _userInputList.TryGetValue(extraInput.Name, out var value) ? value : "";
                                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(442);
                                                __builder6.AddComponentParameter(443, "Classes", new Enum[3]
                                                {
                                                    InputGroup.InputGroup,
                                                    InputGroup.InputGroupSm,
                                                    Margin.MarginBottom1
                                                });
                                                __builder6.AddAttribute(444, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                                {
                                                    // Unlike step 2, each preview input is given Value,
                                                    // so it always shows what _userInputList held at
                                                    // render time. It has no ValueChanged and no
                                                    // reference capture, and it reuses sequence numbers
                                                    // 442 to 452 for every field.
                                                    __builder7.OpenComponent<InputEdit>(445);
                                                    __builder7.AddComponentParameter(446, "ControlType", FormControlType.Default);
                                                    __builder7.AddComponentParameter(447, "Label", extraInput.Description);
                                                    __builder7.AddComponentParameter(448, "ExtraClasses", "is-valid");
                                                    __builder7.AddComponentParameter(449, "Classes", new Enum[1] { FormControlStyle.FormControlLg });
                                                    __builder7.AddComponentParameter(450, "Placeholder", extraInput.Description);
                                                    __builder7.AddComponentParameter(451, "Value", currentValue);
                                                    __builder7.AddComponentParameter(452, "IsEnabled", (Func<bool>)(() => false));
                                                    __builder7.CloseComponent();
                                                });
                                                __builder6.CloseComponent();
                                            }
                                        }
                                    }
                                }
                            });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(453, "\r\n                    ");
                            // Step 4 wraps the code boxes in a Form, but no submit handler is
                            // passed. Moving on from this step goes through the footer button.
                            __builder5.OpenComponent<Metronic.Components.Stepper.ContentStep>(454);
                            __builder5.AddComponentParameter(455, "StepNumber", 4);
                            __builder5.AddAttribute(456, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder6)
                            {
                                __builder6.OpenComponent<Metronic.Components.Forms.Form>(457);
                                __builder6.AddComponentParameter(458, "Classes", new Enum[2]
                                {
                                    Width.W100,
                                    Margin.MarginBottom2
                                });
                                // NoValidate turns off built-in browser checks on the code boxes.
                                // Checking is left to the key handlers and code-behind.
                                __builder6.AddComponentParameter(459, "NoValidate", true);
                                // The Form's content has three parts in order: an icon, a heading
                                // with instructions, and the code boxes with the countdown beneath
                                // them.
                                __builder6.AddAttribute(460, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(461);
                                    __builder7.AddComponentParameter(462, "Classes", new Enum[2]
                                    {
                                        TextPosition.TextCenter,
                                        Margin.MarginBottom10
                                    });
                                    __builder7.AddAttribute(463, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        // The SVG is inserted as raw markup taken from the theme
                                        // helper.
                                        __builder8.AddContent(464, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/electronics/elc002.svg", "svg-icon svg-icon-9x me-5"));
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(465, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(466);
                                    __builder7.AddComponentParameter(467, "Classes", new Enum[2]
                                    {
                                        TextPosition.TextCenter,
                                        Margin.MarginBottom10
                                    });
                                    __builder7.AddAttribute(468, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Typography.H1>(469);
                                        __builder8.AddComponentParameter(470, "Classes", new Enum[2]
                                        {
                                            TextColor.TextDark,
                                            Margin.Mr_2
                                        });
                                        __builder8.AddAttribute(471, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(472, LocalResources.sCodeVerification);
                                        });
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(473, "\r\n                                ");
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(474);
                                        __builder8.AddComponentParameter(475, "Classes", new Enum[4]
                                        {
                                            TextColor.TextMuted,
                                            FontWeight.Normal,
                                            FontSize.Fs_5x,
                                            Margin.MarginBottom1
                                        });
                                        __builder8.AddAttribute(476, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(477, LocalResources.sEpsilonPayInsertOTpCode);
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(478, "\r\n                            ");
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(479);
                                    __builder7.AddComponentParameter(480, "Classes", new Enum[3]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        JustifyContent.JustifyContentCenter,
                                        Margin.MarginBottom1
                                    });
                                    __builder7.AddAttribute(481, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(482);
                                        __builder8.AddComponentParameter(483, "Classes", new Enum[6]
                                        {
                                            FontWeight.SemiBold,
                                            TextPosition.TextCenter,
                                            TextColor.TextDark,
                                            FontSize.Fs_4x,
                                            Margin.Mr_0,
                                            Margin.MarginStartAuto
                                        });
                                        __builder8.AddAttribute(484, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.AddContent(485, LocalResources.sCodeVerificationType);
                                        });
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(486, "\r\n                                ");
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(487);
                                        __builder8.AddComponentParameter(488, "Classes", new Enum[5]
                                        {
                                            Display.Flex,
                                            FlexWrap.Wrap,
                                            FlexAlign.Center,
                                            JustifyContent.JustifyContentCenter,
                                            JustifyContent.JustifyContentEnd
                                        });
                                        __builder8.AddAttribute(489, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            // The six boxes below differ only in handler, name,
                                            // bound field and captured reference. A change to
                                            // shared parameters, such as the mask, size or
                                            // classes, has to be made in all six.
                                            __builder9.OpenComponent<InputEdit>(490);
                                            // Each of the six code boxes has its own key-up
                                            // handler, InKeyUp1 to InKeyUp6. The separate
                                            // references _in1 to _in6 let those handlers move
                                            // focus between boxes.
                                            __builder9.AddComponentParameter(491, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp1));
                                            __builder9.AddComponentParameter(492, "BindValueOnInput", true);
                                            // MaxLength 1 and the single '9' mask limit each box
                                            // to one digit. The six boxes together form the
                                            // six-digit one-time code.
                                            __builder9.AddComponentParameter(493, "MaxLength", 1);
                                            __builder9.AddComponentParameter(494, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(495, "Name", "code_1");
                                            // Autocomplete is off so the browser does not offer
                                            // saved values for the code boxes.
                                            __builder9.AddComponentParameter(496, "Autocomplete", false);
                                            __builder9.AddComponentParameter(497, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            // Read left to right, _code_1 to _code_6 hold the six
                                            // digits. For example, boxes holding 4, 0, 7, 1, 9, 2
                                            // stand for the code 407192.
                                            __builder9.AddComponentParameter(498, "Value", _code_1);
                                            __builder9.AddComponentParameter(499, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_1 = __value));
                                            __builder9.AddComponentReferenceCapture(500, delegate (object __value)
                                            {
                                                // All five steps are built from the first render, so
                                                // _in1 is set once the wizard first renders, not
                                                // when step 4 is reached. It is reassigned if the
                                                // box instance is recreated.
                                                _in1 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(501, "\r\n                                    ");
                                            __builder9.OpenComponent<InputEdit>(502);
                                            // The second box is bound to _code_2 and reported by
                                            // InKeyUp2. A box that got the wrong handler would
                                            // leave focus movement pointing at the wrong
                                            // neighbour.
                                            __builder9.AddComponentParameter(503, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp2));
                                            __builder9.AddComponentParameter(504, "BindValueOnInput", true);
                                            __builder9.AddComponentParameter(505, "MaxLength", 1);
                                            __builder9.AddComponentParameter(506, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(507, "Name", "code_2");
                                            __builder9.AddComponentParameter(508, "Autocomplete", false);
                                            __builder9.AddComponentParameter(509, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            __builder9.AddComponentParameter(510, "Value", _code_2);
                                            __builder9.AddComponentParameter(511, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_2 = __value));
                                            __builder9.AddComponentReferenceCapture(512, delegate (object __value)
                                            {
                                                _in2 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(513, "\r\n                                    ");
                                            __builder9.OpenComponent<InputEdit>(514);
                                            // Box three uses InKeyUp3 and _code_3. Its Name,
                                            // code_3, keeps the same position number as its field
                                            // and reference.
                                            __builder9.AddComponentParameter(515, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp3));
                                            __builder9.AddComponentParameter(516, "BindValueOnInput", true);
                                            __builder9.AddComponentParameter(517, "MaxLength", 1);
                                            __builder9.AddComponentParameter(518, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(519, "Name", "code_3");
                                            __builder9.AddComponentParameter(520, "Autocomplete", false);
                                            __builder9.AddComponentParameter(521, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            __builder9.AddComponentParameter(522, "Value", _code_3);
                                            __builder9.AddComponentParameter(523, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_3 = __value));
                                            __builder9.AddComponentReferenceCapture(524, delegate (object __value)
                                            {
                                                _in3 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(525, "\r\n                                    ");
                                            __builder9.OpenComponent<InputEdit>(526);
                                            __builder9.AddComponentParameter(527, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp4));
                                            __builder9.AddComponentParameter(528, "BindValueOnInput", true);
                                            __builder9.AddComponentParameter(529, "MaxLength", 1);
                                            __builder9.AddComponentParameter(530, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(531, "Name", "code_4");
                                            __builder9.AddComponentParameter(532, "Autocomplete", false);
                                            __builder9.AddComponentParameter(533, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            __builder9.AddComponentParameter(534, "Value", _code_4);
                                            __builder9.AddComponentParameter(535, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_4 = __value));
                                            __builder9.AddComponentReferenceCapture(536, delegate (object __value)
                                            {
                                                _in4 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(537, "\r\n                                    ");
                                            __builder9.OpenComponent<InputEdit>(538);
                                            __builder9.AddComponentParameter(539, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp5));
                                            __builder9.AddComponentParameter(540, "BindValueOnInput", true);
                                            __builder9.AddComponentParameter(541, "MaxLength", 1);
                                            __builder9.AddComponentParameter(542, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(543, "Name", "code_5");
                                            __builder9.AddComponentParameter(544, "Autocomplete", false);
                                            __builder9.AddComponentParameter(545, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            __builder9.AddComponentParameter(546, "Value", _code_5);
                                            __builder9.AddComponentParameter(547, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_5 = __value));
                                            __builder9.AddComponentReferenceCapture(548, delegate (object __value)
                                            {
                                                _in5 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(549, "\r\n                                    ");
                                            __builder9.OpenComponent<InputEdit>(550);
                                            __builder9.AddComponentParameter(551, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp6));
                                            __builder9.AddComponentParameter(552, "BindValueOnInput", true);
                                            __builder9.AddComponentParameter(553, "MaxLength", 1);
                                            __builder9.AddComponentParameter(554, "Inputmask", "'mask': '9', 'placeholder': ''");
                                            __builder9.AddComponentParameter(555, "Name", "code_6");
                                            __builder9.AddComponentParameter(556, "Autocomplete", false);
                                            __builder9.AddComponentParameter(557, "Classes", new Enum[8]
                                            {
                                                FormControlStyle.FormControlLg,
                                                BackgroundColor.BackgroundGray200,
                                                Height.Height_25px,
                                                Width.W25px,
                                                FontSize.Fs_48,
                                                TextPosition.TextCenter,
                                                Margin.MarginRight2,
                                                Margin.MarginEnd2
                                            });
                                            __builder9.AddComponentParameter(558, "Value", _code_6);
                                            __builder9.AddComponentParameter(559, "ValueChanged", EventCallback.Factory.Create(this, (string __value) => _code_6 = __value));
                                            __builder9.AddComponentReferenceCapture(560, delegate (object __value)
                                            {
                                                _in6 = (InputEdit)__value;
                                            });
                                            __builder9.CloseComponent();
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(561, "\r\n                            ");
                                    // Below the boxes sits the countdown: a label, the remaining
                                    // time and a progress bar, driven by TimeLeft and Percentage,
                                    // which change outside this tree.
                                    __builder7.OpenComponent<Metronic.Components.Containers.Div>(562);
                                    __builder7.AddComponentParameter(563, "Classes", new Enum[1] { Margin.MarginBottom1 });
                                    __builder7.AddAttribute(564, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.OpenComponent<Metronic.Components.Containers.Div>(565);
                                        __builder8.AddComponentParameter(566, "Classes", new Enum[1] { TextPosition.TextCenter });
                                        __builder8.AddAttribute(567, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                        {
                                            __builder9.OpenComponent<Metronic.Components.Containers.Div>(568);
                                            __builder9.AddComponentParameter(569, "Classes", new Enum[6]
                                            {
                                                Display.Flex,
                                                AlignItems.Align_Items_Center,
                                                Width.W200px,
                                                FlexDirection.Flex_Column,
                                                Margin.MarginBottom3,
                                                Margin.My_3
                                            });
                                            __builder9.AddAttribute(570, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                            {
                                                __builder10.OpenComponent<Metronic.Components.Containers.Div>(571);
                                                __builder10.AddComponentParameter(572, "Classes", new Enum[4]
                                                {
                                                    Display.Flex,
                                                    JustifyContent.JustifyContentBetween,
                                                    Width.W100,
                                                    Margin.Mr_1
                                                });
                                                __builder10.AddAttribute(573, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder11)
                                                {
                                                    __builder11.OpenComponent<Metronic.Components.Typography.Span>(574);
                                                    __builder11.AddComponentParameter(575, "Classes", new Enum[3]
                                                    {
                                                        FontSize.Fs_3x,
                                                        FontWeight.Normal,
                                                        TextColor.TextDarkIssValue
                                                    });
                                                    __builder11.AddAttribute(576, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder12)
                                                    {
                                                        __builder12.AddContent(577, LocalResources.sEnd);
                                                    });
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(578, "\r\n                                            ");
                                                    __builder11.OpenComponent<Metronic.Components.Typography.Span>(579);
                                                    __builder11.AddComponentParameter(580, "Classes", new Enum[2]
                                                    {
                                                        FontSize.Fs_3x,
                                                        FontWeight.SemiBold
                                                    });
                                                    __builder11.AddAttribute(581, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder12)
                                                    {
                                                        // The remaining time is shown as minutes and seconds
                                                        // with an escaped colon. For example, 90 seconds
                                                        // shows "01:30". Hours are dropped, so 3900 seconds
                                                        // shows "05:00".
                                                        __builder12.AddContent(582, TimeLeft.ToString("mm\\:ss"));
                                                    });
                                                    __builder11.CloseComponent();
                                                });
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(583, "\r\n\r\n                                        ");
                                                __builder10.OpenComponent<Metronic.Components.Containers.Div>(584);
                                                __builder10.AddComponentParameter(585, "Classes", new Enum[4]
                                                {
                                                    Height.Height_10px,
                                                    Margin.MarginTop3,
                                                    Width.W100,
                                                    Margin.Mr_2
                                                });
                                                __builder10.AddAttribute(586, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder11)
                                                {
                                                    // The progress bar has no text. Its fill alone
                                                    // reflects Percentage, with the remaining time shown
                                                    // as text just above it.
                                                    __builder11.OpenComponent<ProgressBar>(587);
                                                    __builder11.AddComponentParameter(588, "Classes", new Enum[2]
                                                    {
                                                        Margin.My_2,
                                                        Height.Height_5px
                                                    });
                                                    // Percentage is converted to double for the progress
                                                    // bar. Its range and direction come from
                                                    // code-behind.
                                                    __builder11.AddComponentParameter(589, "Percentage", Convert.ToDouble(Percentage));
                                                    __builder11.AddComponentParameter(590, "Color", BackgroundColor.BackgroundWarning);
                                                    __builder11.CloseComponent();
                                                });
                                                __builder10.CloseComponent();
                                            });
                                            __builder9.CloseComponent();
                                        });
                                        __builder8.CloseComponent();
                                    });
                                    __builder7.CloseComponent();
                                });
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(591, "\r\n                        ");
                                // The resend line always shows its title. Only the part after it
                                // switches between a link and plain text.
                                __builder6.OpenComponent<Metronic.Components.Containers.Div>(592);
                                __builder6.AddComponentParameter(593, "Classes", new Enum[3]
                                {
                                    TextPosition.TextCenter,
                                    FontWeight.Normal,
                                    FontSize.Fs_5x
                                });
                                __builder6.AddAttribute(594, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                {
                                    __builder7.OpenComponent<Metronic.Components.Typography.Span>(595);
                                    __builder7.AddComponentParameter(596, "Classes", new Enum[3]
                                    {
                                        TextColor.TextMuted,
                                        Margin.MarginEnd3,
                                        Margin.Mr_1
                                    });
                                    __builder7.AddAttribute(597, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                    {
                                        __builder8.AddContent(598, LocalResources.sCodeVerificationResendTitle);
                                    });
                                    __builder7.CloseComponent();
                                    // Resend becomes a clickable link only when the countdown
                                    // reaches zero or below. Before that the same text shows as
                                    // plain, inert text.
                                    if (TimeLeft.TotalSeconds <= 0.0)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.UrlLink>(599);
                                        // Nothing in this tree resets TimeLeft. After
                                        // OtpResendCode runs, the link stays active until
                                        // code-behind sets a positive TimeLeft and the wizard
                                        // renders again.
                                        __builder7.AddComponentParameter(600, "OnClick", EventCallback.Factory.Create(this, OtpResendCode));
                                        __builder7.AddAttribute(601, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(602, LocalResources.sResendOtp);
                                        });
                                        __builder7.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Typography.Span>(603);
                                        __builder7.AddComponentParameter(604, "Classes", new Enum[1] { TextColor.TextGray900 });
                                        __builder7.AddAttribute(605, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(606, LocalResources.sResendOtp);
                                        });
                                        __builder7.CloseComponent();
                                    }
                                });
                                __builder6.CloseComponent();
                            });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(607, "\r\n                    ");
                            // Step 5 is the receipt. It shows a completion line with a download
                            // button, then account, payment code, date and beneficiary, a
                            // separator, amount, commission and total, another separator, and the
                            // transaction code.
                            __builder5.OpenComponent<Metronic.Components.Stepper.ContentStep>(608);
                            __builder5.AddComponentParameter(609, "StepNumber", 5);
                            __builder5.AddAttribute(610, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder6)
                            {
                                // The receipt details render only after loading ends. Until then
                                // step 5 shows only the spinner.
                                if (_isStep5ContentLoading)
                                {
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(611);
                                    __builder6.AddComponentParameter(612, "Classes", new Enum[5]
                                    {
                                        Display.Flex,
                                        FlexDirection.Flex_Column,
                                        JustifyContent.JustifyContentCenter,
                                        AlignItems.Align_Items_Center,
                                        Height.Height_100px
                                    });
                                    __builder6.AddAttribute(613, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(614);
                                        __builder7.AddComponentParameter(615, "Classes", new Enum[5]
                                        {
                                            Margin.MarginBottom1,
                                            FontSize.Fs_2x,
                                            FontWeight.SemiBold,
                                            TextColor.TextGray600,
                                            TextPosition.TextCenter
                                        });
                                        __builder7.AddAttribute(616, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(617, LocalResources.sPaymentReceiptLoader);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(618, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(619);
                                        __builder7.AddComponentParameter(620, "Classes", new Enum[2]
                                        {
                                            Spinner.Border_Large,
                                            TextColor.TextPrimary
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                }
                                else
                                {
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(621);
                                    __builder6.AddComponentParameter(622, "Classes", new Enum[3]
                                    {
                                        Display.Flex,
                                        FlexAlign.Center,
                                        Margin.MarginBottom4
                                    });
                                    __builder6.AddAttribute(623, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(624);
                                        __builder7.AddComponentParameter(625, "Classes", new Enum[2]
                                        {
                                            FontSize.Fs_7x,
                                            FontWeight.SemiBold
                                        });
                                        __builder7.AddAttribute(626, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(627);
                                            __builder8.AddAttribute(628, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // The sentence is built from two resources, with the
                                                // check icon after the second. The word order is
                                                // fixed, so translations must read correctly in that
                                                // order.
                                                __builder9.AddContent(629, LocalResources.sThePayment);
                                                __builder9.AddMarkupContent(630, "\r\n                                        ");
                                                __builder9.OpenComponent<Metronic.Components.Typography.Span>(631);
                                                __builder9.AddComponentParameter(632, "Classes", new Enum[2]
                                                {
                                                    Display.Inline,
                                                    AlignItems.Align_Items_Center
                                                });
                                                __builder9.AddAttribute(633, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
                                                {
                                                    __builder10.AddContent(634, LocalResources.sBeenCompleted);
                                                    __builder10.AddMarkupContent(635, "\r\n                                            ");
                                                    // The icon markup from the theme helper is inserted
                                                    // unencoded.
                                                    __builder10.AddContent(636, (MarkupString)KTTheme.GetIcon("check-circle", "text-success fs-1 ms-2"));
                                                });
                                                __builder9.CloseComponent();
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(637, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Forms.Button>(638);
                                        // ExtraClasses passes a raw class string for the
                                        // icon-button look, alongside the Classes enum list that
                                        // adds only the end margin.
                                        __builder7.AddComponentParameter(639, "ExtraClasses", "btn btn-icon btn-light btn-active-light-primary w-30px h-30px");
                                        __builder7.AddComponentParameter(640, "Tooltip", LocalResources.sDownload);
                                        __builder7.AddComponentParameter(641, "Classes", new Enum[1] { Margin.MarginEnd3 });
                                        // DownloadReceipt is reachable only from the finished
                                        // view, so it runs after the payment details are loaded.
                                        __builder7.AddComponentParameter(642, "OnClick", EventCallback.Factory.Create<Button>(this, DownloadReceipt));
                                        __builder7.AddAttribute(643, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            // The button has no text, only the theme's icon as
                                            // unencoded markup, so the Tooltip is its only
                                            // readable label.
                                            __builder8.AddContent(644, (MarkupString)KTTheme.GetIcon("exit-down", "fs-2"));
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(645, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(646);
                                    __builder6.AddComponentParameter(647, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(648, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(649);
                                        __builder7.AddComponentParameter(650, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(651, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(652, LocalResources.sIBANAccount);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(653, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(654);
                                        __builder7.AddComponentParameter(655, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(656, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(657);
                                            __builder8.AddComponentParameter(658, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(659, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // The receipt repeats _selectedIban from the
                                                // preview, while the rows below read _paymentDtls
                                                // fields from the loaded payment details.
                                                __builder9.AddContent(660, _selectedIban);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(661, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(662);
                                    __builder6.AddComponentParameter(663, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(664, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(665);
                                        __builder7.AddComponentParameter(666, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(667, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(668, LocalResources.sPaymentCode);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(669, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(670);
                                        __builder7.AddComponentParameter(671, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(672, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(673);
                                            __builder8.AddComponentParameter(674, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(675, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // This row carries the payment code label but shows
                                                // _paymentDtlsRef from the loaded payment details,
                                                // not RfCode from step 2.
                                                __builder9.AddContent(676, _paymentDtlsRef);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(677, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(678);
                                    __builder6.AddComponentParameter(679, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(680, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(681);
                                        __builder7.AddComponentParameter(682, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(683, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            // The date label comes from the shared
                                            // GlobalResources, while every other label in the
                                            // wizard comes from LocalResources.
                                            __builder8.AddContent(684, Common.Localization.GlobalResources.sDate);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(685, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(686);
                                        __builder7.AddComponentParameter(687, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(688, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(689);
                                            __builder8.AddComponentParameter(690, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(691, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // A missing transaction date shows as an empty
                                                // string. The date uses the default ToString of its
                                                // type, which follows the current culture.
                                                __builder9.AddContent(692, _paymentDtlsTransactionDate?.ToString() ?? "");
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(693, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(694);
                                    __builder6.AddComponentParameter(695, "Classes", new Enum[1] { GridContainer.JustiFyItemsStart });
                                    __builder6.AddAttribute(696, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(697);
                                        __builder7.AddComponentParameter(698, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(699, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(700, LocalResources.sBeneficiary);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(701, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(702);
                                        __builder7.AddComponentParameter(703, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(704, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(705);
                                            __builder8.AddComponentParameter(706, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(707, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // The beneficiary is added as text, and a null
                                                // _paymentDtlsOrganizationName renders as an empty
                                                // row value.
                                                __builder9.AddContent(708, _paymentDtlsOrganizationName);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(709, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Separator>(710);
                                    __builder6.AddComponentParameter(711, "Classes", new Enum[1] { Margin.My_5 });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(712, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(713);
                                    __builder6.AddComponentParameter(714, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(715, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(716);
                                        __builder7.AddComponentParameter(717, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(718, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(719, LocalResources.sPaymentAmount);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(720, "\r\n                                    ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(721);
                                        __builder7.AddComponentParameter(722, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(723, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(724);
                                            __builder8.AddComponentParameter(725, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(726, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // The amount is formatted with two decimals and
                                                // group separators under the current culture,
                                                // followed by a euro sign. For example, 1234.5 shows
                                                // "1,234.50 €" in an English culture and "1.234,50
                                                // €" in a Greek one.
                                                __builder9.AddContent(727, _paymentDtlsAmount.ToString("N2") + " €");
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(728, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(729);
                                    __builder6.AddComponentParameter(730, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(731, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(732);
                                        __builder7.AddComponentParameter(733, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(734, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(735, LocalResources.sCommissionTransaction);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(736, "\r\n                                    ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(737);
                                        __builder7.AddComponentParameter(738, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(739, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(740);
                                            __builder8.AddComponentParameter(741, "Classes", new Enum[4]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900,
                                                TextPosition.Text_right
                                            });
                                            __builder8.AddAttribute(742, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // Commission and total are shown as strings already
                                                // formatted in code-behind. They are not
                                                // re-formatted here.
                                                __builder9.AddContent(743, _commissionValue);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(744, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(745);
                                    __builder6.AddComponentParameter(746, "Classes", new Enum[2]
                                    {
                                        GridContainer.JustiFyItemsStart,
                                        Margin.MarginBottom2
                                    });
                                    __builder6.AddAttribute(747, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(748);
                                        __builder7.AddComponentParameter(749, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(750, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(751, LocalResources.sTotal);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(752, "\r\n                                    ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(753);
                                        __builder7.AddComponentParameter(754, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(755, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(756);
                                            __builder8.AddComponentParameter(757, "Classes", new Enum[4]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_2x,
                                                TextColor.TextGray900,
                                                TextPosition.Text_right
                                            });
                                            __builder8.AddAttribute(758, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // _totalAmountValue is shown exactly as given.
                                                // Unlike the amount row, no euro sign or number
                                                // format is added here.
                                                __builder9.AddContent(759, _totalAmountValue);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(760, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Separator>(761);
                                    __builder6.AddComponentParameter(762, "Classes", new Enum[1] { Margin.My_5 });
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(763, "\r\n                            ");
                                    __builder6.OpenComponent<Metronic.Components.Containers.Div>(764);
                                    __builder6.AddComponentParameter(765, "Classes", new Enum[1] { GridContainer.JustiFyItemsStart });
                                    __builder6.AddAttribute(766, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder7)
                                    {
                                        __builder7.OpenComponent<Metronic.Components.Forms.Label>(767);
                                        __builder7.AddComponentParameter(768, "Classes", new Enum[3]
                                        {
                                            GridContainer.AlignItemsEnd,
                                            FontWeight.Normal,
                                            TextColor.TextMuted
                                        });
                                        __builder7.AddAttribute(769, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.AddContent(770, LocalResources.sTransactionCode);
                                        });
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(771, "\r\n                                ");
                                        __builder7.OpenComponent<Metronic.Components.Containers.Div>(772);
                                        __builder7.AddComponentParameter(773, "Classes", new Enum[1] { GridContainer.FlexGrow1End });
                                        __builder7.AddAttribute(774, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
                                        {
                                            __builder8.OpenComponent<Metronic.Components.Typography.Span>(775);
                                            __builder8.AddComponentParameter(776, "Classes", new Enum[3]
                                            {
                                                FontWeight.SemiBold,
                                                FontSize.Fs_4x,
                                                TextColor.TextGray900
                                            });
                                            __builder8.AddAttribute(777, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
                                            {
                                                // The transaction code is the last detail on the
                                                // receipt and comes from _paymentDtlsClearanceRef.
                                                __builder9.AddContent(778, _paymentDtlsClearanceRef);
                                            });
                                            __builder8.CloseComponent();
                                        });
                                        __builder7.CloseComponent();
                                    });
                                    __builder6.CloseComponent();
                                }
                            });
                            __builder5.CloseComponent();
                        });
                        __builder4.CloseComponent();
                    });
                    __builder3.CloseComponent();
                });
                __builder2.CloseComponent();
            });
            // The footer shows buttons by _currentStep alone: step 1 Close, step 2 Next, step 3
            // Previous and Next, step 4 the separate step 4 Next, step 5 Close. Any other value,
            // such as 0 or 6, shows no footer button at all.
            __builder.AddAttribute(779, "Footer", (RenderFragment)delegate (RenderTreeBuilder __builder2)
            {
                __builder2.OpenComponent<Metronic.Components.Containers.Div>(780);
                __builder2.AddComponentParameter(781, "Classes", new Enum[2]
                {
                    Display.Flex,
                    FlexAlign.Center
                });
                __builder2.AddAttribute(782, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder3)
                {
                    __builder3.OpenComponent<Metronic.Components.Containers.Div>(783);
                    __builder3.AddComponentParameter(784, "Classes", new Enum[1] { Margin.MarginEnd5 });
                    __builder3.AddAttribute(785, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder4)
                    {
                        __builder4.OpenComponent<Metronic.Components.Forms.Button>(786);
                        __builder4.AddComponentParameter(787, "Classes", new Enum[2]
                        {
                            WidthMin.Width150px,
                            FontSize.Fs_5x
                        });
                        __builder4.AddComponentParameter(788, "Color", (ButtonColor?)ButtonColor.Light);
                        __builder4.AddComponentParameter(789, "Text", LocalResources.sPreviousButton);
                        // Previous shows only on step 3, since the condition is above 2 and not
                        // above 3. There is no going back from the OTP step or the receipt.
                        __builder4.AddComponentParameter(790, "Visible", _currentStep > 2 && !(_currentStep > 3));
                        // DecreaseStep receives the clicked Button. Since the button shows only on
                        // step 3, that is the only step it can be pressed from.
                        __builder4.AddComponentParameter(791, "OnClick", EventCallback.Factory.Create<Button>(this, DecreaseStep));
                        // The Button component is emitted on every step and only its Visible value
                        // changes, so _backBtn is captured even while the button is hidden.
                        __builder4.AddComponentReferenceCapture(792, delegate (object __value)
                        {
                            _backBtn = (Button)__value;
                        });
                        __builder4.CloseComponent();
                    });
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(793, "\r\n            ");
                    __builder3.OpenComponent<Metronic.Components.Containers.Div>(794);
                    __builder3.AddAttribute(795, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder4)
                    {
                        __builder4.OpenComponent<Metronic.Components.Forms.Button>(796);
                        __builder4.AddComponentParameter(797, "Classes", new Enum[2]
                        {
                            WidthMin.Width150px,
                            FontSize.Fs_5x
                        });
                        __builder4.AddComponentParameter(798, "Color", (ButtonColor?)ButtonColor.Primary);
                        // The same _nextButtonText is shared by both next buttons. Its wording
                        // follows the current step.
                        __builder4.AddComponentParameter(799, "Text", _nextButtonText);
                        // This next button covers steps 2 and 3.
                        __builder4.AddComponentParameter(800, "Visible", _currentStep > 1 && _currentStep < 4);
                        // On steps 2 and 3 one handler, OnClickAfterSavingChecks, serves both the
                        // data form and the preview, and it receives the clicked Button.
                        __builder4.AddComponentParameter(801, "OnClick", EventCallback.Factory.Create<Button>(this, OnClickAfterSavingChecks));
                        __builder4.AddComponentReferenceCapture(802, delegate (object __value)
                        {
                            // _nextBtn and _nextBtnStep4 are separate instances, so changing one
                            // from code-behind does not affect the other.
                            _nextBtn = (Button)__value;
                        });
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(803, "\r\n                ");
                        __builder4.OpenComponent<Metronic.Components.Forms.Button>(804);
                        __builder4.AddComponentParameter(805, "Classes", new Enum[2]
                        {
                            WidthMin.Width150px,
                            FontSize.Fs_5x
                        });
                        __builder4.AddComponentParameter(806, "Color", (ButtonColor?)ButtonColor.Primary);
                        __builder4.AddComponentParameter(807, "Text", _nextButtonText);
                        // Step 4 has its own next button with a separate reference, _nextBtnStep4.
                        // Code-behind can disable or drive OTP submission apart from the earlier
                        // next button. Both call IncreaseStep.
                        __builder4.AddComponentParameter(808, "Visible", _currentStep == 4);
                        // The step 4 button also calls OnClickAfterSavingChecks. The handler
                        // receives this Button as its argument, so it can compare it with _nextBtn
                        // or _nextBtnStep4.
                        __builder4.AddComponentParameter(809, "OnClick", EventCallback.Factory.Create<Button>(this, OnClickAfterSavingChecks));
                        __builder4.AddComponentReferenceCapture(810, delegate (object __value)
                        {
                            _nextBtnStep4 = (Button)__value;
                        });
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(811, "\r\n                ");
                        __builder4.OpenComponent<Metronic.Components.Forms.Button>(812);
                        __builder4.AddComponentParameter(813, "Classes", new Enum[2]
                        {
                            WidthMin.Width150px,
                            FontSize.Fs_5x
                        });
                        __builder4.AddComponentParameter(814, "Color", (ButtonColor?)ButtonColor.Secondary);
                        __builder4.AddComponentParameter(815, "Text", LocalResources.sClose);
                        // Close shows only on the first and last steps. On steps 2 to 4 the user
                        // leaves through the dialog's own cancel, which goes through CancelForm.
                        __builder4.AddComponentParameter(816, "Visible", _currentStep == 1 || _currentStep == 5);
                        // OnButtonClose is separate from the dialog's OnCancel path. On step 5 it
                        // is the footer's only button.
                        __builder4.AddComponentParameter(817, "OnClick", EventCallback.Factory.Create<Button>(this, OnButtonClose));
                        // A delegate reads _closeButtonEnabled on each check, so Close can be
                        // locked while a request is running.
                        __builder4.AddComponentParameter(818, "IsEnabled", (Func<bool>)(() => _closeButtonEnabled));
                        __builder4.AddComponentReferenceCapture(819, delegate (object __value)
                        {
                            _closeBtn = (Button)__value;
                        });
                        __builder4.CloseComponent();
                    });
                    __builder3.CloseComponent();
                });
                __builder2.CloseComponent();
            });
            __builder.AddComponentReferenceCapture(820, delegate (object __value)
            {
                // The dialog reference lets code-behind show or hide this modal.
                _billPaymentsWizardDialog = (Metronic.Components.Modals.Dialog)__value;
            });
            // This closes the root dialog frame. Each Open above has exactly one matching Close,
            // and the render tree is invalid if they are unbalanced.
            __builder.CloseComponent();
        }
    }
}
