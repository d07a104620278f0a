/*
 * Shows a modal where the user enters a one-time code. Show stores an id, resets the form, opens
 * the dialog and asks the server to send a code. Submitting checks the entered code with the
 * server, and only if it is accepted raises OnSubmitForm with that id and closes the dialog. The
 * dialog reference captured during rendering must exist before Show, SubmitForm or the button
 * helpers run.
 */
using Common.Libs.Extensions;
using Metronic;
using Metronic.Components;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.EBills
{
    public class OtpDialog : ComponentBase
    {
        [Inject] private ISweetAlertService SW { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Receives the id passed to Show, and only after the server accepts the code.
        /// </summary>
        [Parameter] public EventCallback<Guid?> OnSubmitForm { get; set; }
        private Guid _Id { get; set; }
        private string CODE { get; set; }

        private Dialog? _otpDialogComponent;
        private InputEdit? _code;
        private Dictionary<string, string[]> FormValidationErrors = new();

        private record OTPInput
        {
            [Required(AllowEmptyStrings = false, ErrorMessageResourceName = "sIsRequired", ErrorMessageResourceType = typeof(LocalResources))]
            public string? Code { get; set; }
        }

        /// <summary>
        /// Builds the markup by hand. The sequence numbers are fixed literals so Blazor's diffing
        /// can match each element between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Dialog>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { ModalSize.Small });
            builder.AddComponentParameter(2, "HeaderText", LocalResources.sEnterOtp);
            builder.AddComponentParameter(3, "SaveButtonText", Common.Localization.GlobalResources.sSave);
            builder.AddComponentParameter(4, "CloseButtonText", Common.Localization.GlobalResources.sCancel);
            builder.AddComponentParameter(5, "OnSubmit", new Func<Task<bool>>(SubmitForm));
            builder.AddComponentParameter(6, "OnCancel", new Func<Task<bool>>(CancelForm));
            builder.AddAttribute(7, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<Label>(8);
                body.AddComponentParameter(9, "Classes", new Enum[] { FormControlStyle.FormLabel, TextColor.Gray700 });
                body.AddAttribute(10, "ChildContent", (RenderFragment)(label => label.AddContent(11, LocalResources.sOtpDialogLabel)));
                body.CloseComponent();

                body.OpenComponent<InputEdit>(13);
                // With this on, ValueChanged below fires on every keystroke, so CODE always holds
                // the current text when Save is pressed.
                body.AddComponentParameter(14, "BindValueOnInput", true);
                body.AddComponentParameter(15, "Label", "OTP");
                body.AddComponentParameter(16, "Classes", new Enum[] { Margin.Mb5 });
                body.AddComponentParameter(17, "Autocomplete", false);
                body.AddComponentParameter(18, "Name", "Code");
                body.AddComponentParameter(19, "Required", false);
                body.AddComponentParameter(20, "Placeholder", "OTP");
                body.AddComponentParameter(21, "Value", CODE);
                body.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => CODE = value));
                // Keeps a reference so CancelForm can clear the input directly.
                body.AddComponentReferenceCapture(23, component => _code = (InputEdit)component);
                body.CloseComponent();

                body.OpenComponent<CustomValidationMessage>(25);
                body.AddComponentParameter(26, "For", "Code");
                body.AddComponentParameter(27, "ValidationErrors", FormValidationErrors);
                body.CloseComponent();
            }));
            // Sets the reference that Show, SubmitForm and the button helpers use.
            builder.AddComponentReferenceCapture(28, component => _otpDialogComponent = (Dialog)component);
            builder.CloseComponent();
        }

        public async Task Show(Guid id)
        {
            _Id = id;
            // Replaces the dictionary with an empty one. The message component picks up the new
            // instance on the next render.
            FormValidationErrors.Clear();
            FormValidationErrors = new();
            CODE = string.Empty;
            // The dialog opens before the send request, so the user sees it while the code is
            // being sent.
            await _otpDialogComponent.Show();

            try
            {
                await SendOtp();
            }
            catch (Exception ex)
            {
                // A failed send only raises an alert. The dialog stays open so the user can still
                // try to submit or cancel.
                await SW.ShowAlertError(ex.Message, Common.Localization.GlobalResources.sError);
            }
        }

        public async Task<bool> SubmitForm()
        {
            var result = false;
            // Stops without any server call while validation errors are present.
            if (FormValidationErrors?.Any() == true) return false;

            try
            {
                // Locks both buttons and starts the spinner so a second submit can't start while
                // the request is pending. The finally block undoes this on every path, including
                // the wrong-code return.
                await DisableButtons();

                if (!await ValidateOtp(CODE))
                {
                    await SW.ShowAlertInfo(LocalResources.sWrongOTP, "");
                    return false;
                }

                // The callback runs before the dialog hides. If it throws, the dialog stays open
                // and the catch shows the error.
                await OnSubmitForm.InvokeAsync(_Id);
                await _otpDialogComponent.Hide();
                result = true;
            }
            catch (Exception ex)
            {
                await SW.ShowAlertError(ex.Message, Common.Localization.GlobalResources.sError);
                result = false;
            }
            finally
            {
                await EnableButtons();
            }

            return result;
        }

        private async Task<bool> SendOtp()
        {
            return await Http.GetModel<bool>("eBills/VodafoneAuthWithOtp_SendOtp");
        }

        private async Task<bool> ValidateOtp(string otp)
        {
            // A null code is sent as empty, and the value is escaped for the query string. For
            // example, "12 34" becomes otp=12%2034.
            return await Http.GetModel<bool>($"eBills/VodafoneAuthWithOtp_ValidateOtp?otp={Uri.EscapeDataString(otp ?? string.Empty)}");
        }

        private async Task<bool> CancelForm()
        {
            // Clears the bound input through its component reference. This updates CODE through
            // ValueChanged only if SetValue raises that callback.
            _code.SetValue(string.Empty);
            FormValidationErrors.Clear();
            // Always returns true, with no server call.
            return await Task.FromResult(true);
        }

        private async Task EnableButtons()
        {
            _otpDialogComponent.DefaultCloseButton.Enabled = true;
            _otpDialogComponent.DefaultSaveButton.Enabled = true;

            await _otpDialogComponent.DefaultSaveButton.StopIndicator();
        }

        private async Task DisableButtons()
        {
            _otpDialogComponent.DefaultCloseButton.Enabled = false;
            _otpDialogComponent.DefaultSaveButton.Enabled = false;

            await _otpDialogComponent.DefaultSaveButton.StartIndicator();
        }
    }
}
