/*
 * Runs a two-step modal wizard that emails a payroll document: step 1 collects recipient addresses
 * and a subject, and step 2 shows the sending status. Show opens the dialog for one document, and
 * the primary button then validates the input, posts it to the payroll/SendEmail endpoint and
 * advances to step 2. Completion arrives separately through a TenantState event, which sets the
 * status text and re-enables the controls. Validation state lives in one dictionary that the
 * Recipients and Subject setters keep current and the validation messages read. Hiding the dialog
 * calls ClearDataOnClose so the next Show starts from a clean state.
 */
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Containers;
using Metronic.Components.Stepper;
using Metronic.Components.Typography;
using Metronic.Extensions;
using QuateNor.Client.Components;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Payroll;
using QuateNor.Shared.Resources;
using System.Net.Http.Json;
using Common.Libs.Extensions;
using Metronic.Enums;
using Common.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QuateNor.Client.Widgets.Dialogs.Payroll
{
    public class PayrollDocumentWizard : ApplicationComponent, IDisposable
    {
        /// <summary>
        /// Step index: 1 is the input form and 2 is the status page; it is passed down to the
        /// stepper as the cascading "CurrentStep" value.
        /// </summary>
        private int _currentStep = 1;
        private Button _backBtn;
        private Button _nextBtn;
        private string _nextButtonText = LocalResources.sNextButton;
        private string _status = LocalResources.sPlsWaitSendingDocsToRecipients;
        private Metronic.Components.Modals.Dialog _payrollDocumentWizardDialog;
        /// <summary>
        /// Maps a property name ("Recipients" or "Subject") to its messages; each
        /// CustomValidationMessage shows the entry whose key matches its For name, and SendEmail
        /// refuses to post while any entry exists.
        /// </summary>
        private Dictionary<string, string[]> _formValidationErrors = new();
        /// <summary>
        /// Holds the live input values; the Recipients and Subject properties read and write
        /// through it.
        /// </summary>
        private PayrollDocsWizardValidationDto _modelToSubmit = new();
        /// <summary>
        /// Payload posted to the server, filled from _modelToSubmit only after validation passes.
        /// </summary>
        private PayrollEmailReceiptDto _selectedRcptDto = new();
        private InputEdit _emailSubject;
        private InputTag _emailRecipients;
        private bool _hasEmailError;
        /// <summary>
        /// True from DisableButtonsAndInputs until EnableButtonsAndInputs; while set, cancelling is
        /// refused and the step-2 button does nothing.
        /// </summary>
        private bool _sendingEmailsInProgress;
        private bool IsBackButtonvisible { get; set; }
        private string NextButtonIndicatorText { get; set; }
        private bool IsTagifyDisabled { get; set; }
        /// <summary>
        /// Subject passed to Show, kept so CancelForm can tell whether the user edited it.
        /// </summary>
        private string _defaultSubject;
        private Guid _documentId;
        /// <summary>
        /// Writing this property also validates it, so any assignment (from the tag input, Show,
        /// SendEmail or ClearDataOnClose) refreshes the error entry.
        /// </summary>
        private string[] Recipients
        {
            get => _modelToSubmit.Recipients;
            set
            {
                _modelToSubmit.Recipients = value;
                // Null and an empty array are both treated as missing, e.g. clearing the last tag
                // yields an empty array and adds the required message.
                if (_modelToSubmit.Recipients == null || !_modelToSubmit.Recipients.Any())
                {
                    // Guard against Dictionary.Add throwing on a duplicate key when the field
                    // stays empty across several changes.
                    if (!_formValidationErrors.ContainsKey(nameof(Recipients)))
                    {
                        _formValidationErrors.Add(nameof(Recipients),
                            new[] { LocalResources.sIsRequired });
                    }
                }
                else
                {
                    _formValidationErrors.Remove(nameof(Recipients));
                }
            }
        }

        /// <summary>
        /// Same validate-on-write pattern as Recipients, keyed by "Subject"; null and "" count as
        /// missing.
        /// </summary>
        private string Subject
        {
            get => _modelToSubmit.Subject;
            set
            {
                _modelToSubmit.Subject = value;
                if (string.IsNullOrEmpty(_modelToSubmit.Subject))
                {
                    if (!_formValidationErrors.ContainsKey(nameof(Subject)))
                    {
                        _formValidationErrors.Add(nameof(Subject),
                            new[] { LocalResources.sIsRequired });
                    }
                }
                else
                {
                    _formValidationErrors.Remove(nameof(Subject));
                }
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Subscribes to the completion event for sent emails; Dispose removes the handler so
            // the component does not keep receiving it after removal.
            TenantState.SendPayrollDocumentEmailCompletedEventAsync += SendEmailEvent;
        }

        /// <summary>
        /// Opens the wizard for one document, prefilling the recipient and subject; it relies on
        /// _emailRecipients and _emailSubject having been captured by an earlier render.
        /// </summary>
        public async Task Show(Guid docId, string defaultEmail, string mailSubject)
        {
            // A fresh dictionary drops errors from a previous session; the validation messages
            // receive the new instance on the next render.
            _formValidationErrors = new();
            _documentId = docId;
            _defaultSubject = mailSubject;
            _currentStep = 1;
            _nextButtonText = LocalResources.sSend;
            if (!string.IsNullOrEmpty(defaultEmail))
            {
                await _emailRecipients.AddTags(new[] { defaultEmail });
            }

            _emailSubject.SetValue(_defaultSubject);
            // Runs the setter so an empty mailSubject shows the required message immediately.
            Subject = _defaultSubject;
            await _payrollDocumentWizardDialog.Show();
        }

        /// <summary>
        /// Handler for the server's completion notice: a non-empty result is treated as an error
        /// message and shown in red on step 2 with the back button available so the user can return
        /// and retry, while an empty or null result means success.
        /// </summary>
        private async Task SendEmailEvent(string result)
        {
            if (!string.IsNullOrEmpty(result))
            {
                _hasEmailError = true;
                _status = result;
                IsBackButtonvisible = true;
            }
            else
            {
                _hasEmailError = false;
                IsBackButtonvisible = false;
                _status = LocalResources.sDocumentsSent;
            }
            await EnableButtonsAndInputs();
            // The event is raised by TenantState rather than by a UI callback, so the re-render is
            // dispatched through InvokeAsync onto the component's context.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Passed to the dialog as OnCancel; returns false while a send is running or when the user
        /// dismisses the confirmation, and true otherwise.
        /// </summary>
        private async Task<bool> CancelForm()
        {
            if (_sendingEmailsInProgress)
            {
                return false;
            }
            // Confirmation is asked only if tags exist or the subject was changed to a non-empty
            // value other than the default; e.g. an untouched form with no recipients returns true
            // without a prompt.
            if (Recipients?.Any() == true ||
                (Subject != _defaultSubject && !string.IsNullOrEmpty(Subject)))
            {
                var result = await Alert.ShowConfirmation(LocalResources.sSaveQuestion, null, true,
                    true,
                    true, Common.Localization.GlobalResources.sOk, GlobalResources.sCancel);
                if (result.IsDismissed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Primary button handler, whose meaning depends on the step: on step 1 it sends, and on
        /// step 2 it closes the dialog unless a send is still in progress.
        /// </summary>
        private async Task OnButtonClickFunctionality()
        {
            if (_currentStep == 1)
            {
                // SendEmail advances the step itself on success, so this returns instead of
                // falling through to IncreaseStep.
                await SendEmail();
                return;
            }

            if (_currentStep == 2 && !_sendingEmailsInProgress)
            {
                await _payrollDocumentWizardDialog.Hide();
            }

            if (_currentStep == 2 && _sendingEmailsInProgress)
            {
                return;
            }

            await IncreaseStep();
        }

        /// <summary>
        /// Validates, locks the form, posts the request and moves to step 2; the final outcome
        /// arrives later in SendEmailEvent.
        /// </summary>
        private async Task SendEmail()
        {
            try
            {
                // Reassigning the current values reruns the setters, so fields the user never
                // touched (e.g. Recipients still null) get their required messages before the
                // check.
                Subject = _modelToSubmit.Subject;
                Recipients = _modelToSubmit.Recipients;
                if (_formValidationErrors?.Any() == true)
                {
                    return;
                }

                _selectedRcptDto.EmailSubject = Subject;
                _selectedRcptDto.EmailRecipients = Recipients;
                _selectedRcptDto.SelectedDocumentId = _documentId;

                NextButtonIndicatorText = LocalResources.sSend;
                // Locks the inputs before the request, so a second click cannot post twice.
                await DisableButtonsAndInputs();
                await Http.PostModel("payroll/SendEmail", _selectedRcptDto);
                // Step 2 first shows _status, which is still the "please wait" text until
                // SendEmailEvent replaces it.
                await IncreaseStep();
            }
            catch (Exception)
            {
                await Alert.ShowAlertError(LocalResources.sSthWentWrong);
                await EnableButtonsAndInputs();
            }
        }

        /// <summary>
        /// OnHidden handler that returns every field to its initial state so the next Show starts
        /// clean.
        /// </summary>
        private async Task ClearDataOnClose()
        {
            _currentStep = 1;
            _nextButtonText = LocalResources.sNextButton;
            IsBackButtonvisible = false;
            _sendingEmailsInProgress = false;
            // The setter adds a required error here; the Clear further down removes it again, so
            // the order of these steps matters.
            Recipients = Array.Empty<string>();
            await _emailRecipients.ClearTags();
            _modelToSubmit = new();
            // _modelToSubmit has just been replaced, so this writes the fresh model's subject into
            // the input, clearing the old text.
            _emailSubject.SetValue(Subject);
            _status = LocalResources.sPlsWaitSendingDocsToRecipients;
            _hasEmailError = false;
            _selectedRcptDto = new PayrollEmailReceiptDto();
            _sendingEmailsInProgress = false;
            _formValidationErrors.Clear();
            _documentId = Guid.Empty;
        }

        /// <summary>
        /// Locks both buttons and both inputs and starts the busy indicator; IsTagifyDisabled
        /// reaches the tag input as ReadOnly on the next render.
        /// </summary>
        private Task DisableButtonsAndInputs()
        {
            _nextBtn.StartIndicator();
            IsTagifyDisabled = true;
            _emailSubject.Enabled = false;
            _nextBtn.Enabled = false;
            _backBtn.Enabled = false;
            _sendingEmailsInProgress = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reverses DisableButtonsAndInputs, including clearing the in-progress flag that
        /// CancelForm and the step-2 button check.
        /// </summary>
        private Task EnableButtonsAndInputs()
        {
            _nextBtn.StopIndicator();
            IsTagifyDisabled = false;
            _emailSubject.Enabled = true;
            _nextBtn.Enabled = true;
            _backBtn.Enabled = true;
            _sendingEmailsInProgress = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Advances one step and shows the back button; the label becomes "Close" on reaching step
        /// 2.
        /// </summary>
        private Task IncreaseStep()
        {
            _currentStep++;
            IsBackButtonvisible = true;
            if (_currentStep == 1) _nextButtonText = LocalResources.sSend;
            if (_currentStep == 2) _nextButtonText = LocalResources.sClose;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Back-button handler: from step 2 it resets the status text, button label and error flag
        /// and returns to step 1 with the back button hidden, while on step 1 it only hides the
        /// back button.
        /// </summary>
        private Task DecreaseStep()
        {
            // Clearing first means step 1 reappears without stale validation messages.
            _formValidationErrors.Clear();
            if (_currentStep == 1)
                _nextButtonText = LocalResources.sSend;
            if (_currentStep == 2)
                IsBackButtonvisible = false;
            if (_currentStep == 2)
            {
                _status = LocalResources.sPlsWaitSendingDocsToRecipients;
                _nextButtonText = LocalResources.sSend;
                _hasEmailError = false;
            }
            if (_currentStep == 1)
            {
                IsBackButtonvisible = false;
                return Task.CompletedTask;
            }

            _currentStep--;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Unsubscribes from the TenantState event that OnInitialized subscribed to.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            TenantState.SendPayrollDocumentEmailCompletedEventAsync -= SendEmailEvent;
        }

        /// <summary>
        /// Builds the markup in code; each sequence number is a fixed constant so Blazor's diff can
        /// match nodes between renders, and it must not be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Metronic.Components.Modals.Dialog>(0);
            builder.AddComponentParameter(1, "Id", "tax-docs-wizard");
            builder.AddComponentParameter(2, "Classes", new Enum[] { ModalSize.Large, WidthMax.Mw900px });
            builder.AddComponentParameter(3, "Scrollable", true);
            builder.AddComponentParameter(4, "HeaderText", LocalResources.sSendPaymentReceipt);
            builder.AddComponentParameter(5, "Centered", true);
            builder.AddComponentParameter(6, "DisableBackdrop", true);
            // Wires cancel and hide: CancelForm decides whether the dialog may close, and
            // ClearDataOnClose runs after it has closed.
            builder.AddComponentParameter(7, "OnCancel", new Func<Task<bool>>(CancelForm));
            builder.AddComponentParameter(8, "OnHidden", EventCallback.Factory.Create(this, ClearDataOnClose));
            builder.AddAttribute(9, "Body", new RenderFragment(RenderBody));
            builder.AddAttribute(99, "Footer", new RenderFragment(RenderFooter));
            // Captures the dialog instance so Show and OnButtonClickFunctionality can open and
            // hide it.
            builder.AddComponentReferenceCapture(123, value => _payrollDocumentWizardDialog = (Metronic.Components.Modals.Dialog)value);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            // Cascades _currentStep under the name "CurrentStep" so the stepper parts below can
            // read which step is active.
            builder.OpenComponent<CascadingValue<int>>(10);
            builder.AddComponentParameter(11, "Name", "CurrentStep");
            builder.AddComponentParameter(12, "Value", _currentStep);
            builder.AddComponentParameter(13, "ChildContent", new RenderFragment(stepper =>
            {
                stepper.OpenComponent<Stepper>(14);
                stepper.AddComponentParameter(15, "Classes", new Enum[] { FlexDirection.Column });
                stepper.AddAttribute(16, "ChildContent", new RenderFragment(content =>
                {
                    content.OpenComponent<StepperNav>(17);
                    content.AddComponentParameter(18, "Classes", new Enum[]
                    {
                        Width.W100, JustifyContent.Center, JustifyContent.XlStart, Width.W100, Width.XlW400px
                    });
                    content.AddAttribute(19, "ChildContent", new RenderFragment(RenderStepNavigation));
                    content.CloseComponent();

                    content.OpenComponent<Metronic.Components.Stepper.StepperContent>(33);
                    content.AddComponentParameter(34, "Classes", new Enum[] { Padding.PyLg10, Padding.PxLg10 });
                    content.AddAttribute(35, "ChildContent", new RenderFragment(steps =>
                    {
                        // Each ContentStep is tagged with its StepNumber, which is compared
                        // against the cascaded current step.
                        steps.OpenComponent<ContentStep>(36);
                        steps.AddComponentParameter(37, "StepNumber", 1);
                        steps.AddAttribute(38, "ChildContent", new RenderFragment(RenderRecipientsStep));
                        steps.CloseComponent();

                        steps.OpenComponent<ContentStep>(82);
                        steps.AddComponentParameter(83, "StepNumber", 2);
                        steps.AddAttribute(84, "ChildContent", new RenderFragment(RenderCompletedStep));
                        steps.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                stepper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Header entries for the two steps; the second is flagged as the final step.
        /// </summary>
        private void RenderStepNavigation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NavStep>(20);
            builder.AddComponentParameter(21, "Classes", new Enum[] { Margin.Me3 });
            builder.AddComponentParameter(22, "StepNumber", 1);
            builder.AddComponentParameter(23, "StepTitle", LocalResources.sRecipients);
            builder.AddComponentParameter(24, "StepDescription", LocalResources.sChooseRecipients);
            builder.CloseComponent();

            builder.OpenComponent<NavStep>(26);
            builder.AddComponentParameter(27, "Classes", new Enum[] { Margin.Me3 });
            builder.AddComponentParameter(28, "StepNumber", 2);
            builder.AddComponentParameter(29, "StepTitle", LocalResources.sCompleted);
            builder.AddComponentParameter(30, "StepDescription", LocalResources.sSendEmailToRecipients);
            builder.AddComponentParameter(31, "IsFinalStep", true);
            builder.CloseComponent();
        }

        private void RenderRecipientsStep(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(39);
            builder.AddComponentParameter(40, "Classes", new Enum[] { FormValidation.FvRow, Margin.Mb10 });
            builder.AddAttribute(41, "ChildContent", new RenderFragment(row =>
            {
                row.OpenComponent<Label>(42);
                row.AddComponentParameter(43, "Classes", new Enum[] { FontSize.Fs6, FontWeight.Bold, FormControlStyle.FormLabel });
                row.AddAttribute(44, "ChildContent", new RenderFragment(label =>
                {
                    label.AddContent(45, LocalResources.sRecipients);
                    label.AddContent(46, ":");
                }));
                row.CloseComponent();

                row.OpenComponent<InputTag>(48);
                // Bound to IsTagifyDisabled so the tags cannot be edited while a send is in
                // progress.
                row.AddComponentParameter(49, "ReadOnly", IsTagifyDisabled);
                // Tags must match the email pattern taken from RegexType.Email's description.
                row.AddComponentParameter(50, "Pattern", Metronic.Extensions.EnumExtensions.GetDescription(RegexType.Email));
                row.AddComponentParameter(51, "Placeholder", LocalResources.sAddEmailRecipients);
                row.AddComponentParameter(52, "Value", Recipients);
                // Each change goes through the Recipients setter, so its validation message
                // updates as tags are added or removed.
                row.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => Recipients = value));
                row.AddComponentReferenceCapture(54, value => _emailRecipients = (InputTag)value);
                row.CloseComponent();

                row.OpenComponent<CustomValidationMessage>(56);
                row.AddComponentParameter(57, "For", nameof(Recipients));
                // Shares the same dictionary the setters write, so messages appear on the next
                // render without extra wiring.
                row.AddComponentParameter(58, "ValidationErrors", _formValidationErrors);
                row.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(60);
            builder.AddComponentParameter(61, "Classes", new Enum[] { FormValidation.FvRow, Margin.Mb10 });
            builder.AddAttribute(62, "ChildContent", new RenderFragment(row =>
            {
                row.OpenComponent<Label>(63);
                row.AddComponentParameter(64, "Classes", new Enum[] { FontSize.Fs6, FontWeight.Bold, FormControlStyle.FormLabel });
                row.AddAttribute(65, "ChildContent", new RenderFragment(label =>
                {
                    label.AddContent(66, LocalResources.sEmailSubject);
                    label.AddContent(67, ":");
                }));
                row.CloseComponent();

                row.OpenComponent<InputEdit>(69);
                // Binding on input makes the Subject setter run on each keystroke, so the required
                // message appears as soon as the text is cleared.
                row.AddComponentParameter(70, "BindValueOnInput", true);
                row.AddComponentParameter(71, "Autocomplete", false);
                row.AddComponentParameter(72, "Required", true);
                row.AddComponentParameter(73, "Placeholder", LocalResources.sSendTaxDocs);
                row.AddComponentParameter(74, "Value", Subject);
                row.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Subject = value));
                row.AddComponentReferenceCapture(76, value => _emailSubject = (InputEdit)value);
                row.CloseComponent();

                row.OpenComponent<CustomValidationMessage>(78);
                row.AddComponentParameter(79, "For", nameof(Subject));
                row.AddComponentParameter(80, "ValidationErrors", _formValidationErrors);
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Status page for step 2; its label text is _status and turns red when _hasEmailError is
        /// set.
        /// </summary>
        private void RenderCompletedStep(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(85);
            builder.AddComponentParameter(86, "Classes", new Enum[] { Width.W100, TextPosition.Center });
            builder.AddAttribute(87, "ChildContent", new RenderFragment(outer =>
            {
                outer.OpenComponent<Div>(88);
                outer.AddComponentParameter(89, "Classes", new Enum[] { Display.Flex, FlexDirection.ColumnFluid });
                outer.AddAttribute(90, "ChildContent", new RenderFragment(inner =>
                {
                    inner.OpenComponent<Span>(91);
                    inner.AddComponentParameter(92, "Classes", new Enum[] { FontWeight.Bold, FontSize.Fs5 });
                    inner.AddAttribute(93, "ChildContent", new RenderFragment(span =>
                    {
                        span.AddContent(94, LocalResources.sSendEmailToRecipients);
                    }));
                    inner.CloseComponent();

                    inner.OpenElement(96, "label");
                    // The class string is rebuilt each render, switching between text-danger and
                    // text-muted from the error flag.
                    inner.AddAttribute(97, "class", "form-check-label fs-6 " + (_hasEmailError ? "text-danger" : "text-muted") + " mt-5");
                    inner.AddContent(98, _status);
                    inner.CloseElement();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(100);
            builder.AddComponentParameter(101, "Classes", new Enum[] { Display.Flex, FlexAlign.Stack });
            builder.AddAttribute(102, "ChildContent", new RenderFragment(footer =>
            {
                footer.OpenComponent<Div>(103);
                footer.AddComponentParameter(104, "Classes", new Enum[] { Margin.Me3 });
                footer.AddAttribute(105, "ChildContent", new RenderFragment(back =>
                {
                    back.OpenComponent<Button>(106);
                    back.AddComponentParameter(107, "Classes", new Enum[] { WidthMin.Mw150px, FontSize.Fs5 });
                    back.AddComponentParameter(108, "Color", ButtonColor.Light);
                    // Hidden on step 1; IncreaseStep shows it, and DecreaseStep or a successful
                    // SendEmailEvent hides it again.
                    back.AddComponentParameter(109, "Visible", IsBackButtonvisible);
                    back.AddComponentParameter(110, "Text", LocalResources.sPreviousButton);
                    back.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<Button>(this, DecreaseStep));
                    back.AddComponentReferenceCapture(112, value => _backBtn = (Button)value);
                    back.CloseComponent();
                }));
                footer.CloseComponent();

                footer.OpenComponent<Div>(114);
                footer.AddAttribute(115, "ChildContent", new RenderFragment(next =>
                {
                    next.OpenComponent<Button>(116);
                    next.AddComponentParameter(117, "Classes", new Enum[] { WidthMin.Mw150px, FontSize.Fs5 });
                    next.AddComponentParameter(118, "Color", ButtonColor.Primary);
                    // Label follows the step: "Send" on step 1 after Show, "Close" on step 2.
                    next.AddComponentParameter(119, "Text", _nextButtonText);
                    next.AddComponentParameter(120, "IndicatorText", NextButtonIndicatorText);
                    next.AddComponentParameter(121, "OnClick", EventCallback.Factory.Create<Button>(this, OnButtonClickFunctionality));
                    // Captured so the indicator and enabled state can be switched from
                    // DisableButtonsAndInputs and EnableButtonsAndInputs.
                    next.AddComponentReferenceCapture(122, value => _nextBtn = (Button)value);
                    next.CloseComponent();
                }));
                footer.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
