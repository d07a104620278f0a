/*
 * Shows a modal dialog for editing one person's email, keyed by the Afm value, and saves it with
 * an HTTP PUT to payroll/email. A caller first invokes Show with the Afm and current email, which
 * resets the model and the input and then opens the dialog. Each keystroke passes through the
 * EMAIL property, which checks the text against a pattern and records any error in
 * FormValidationErrors for the message component to display. Save runs SubmitForm, which sends the
 * model only when it is valid and changed and then raises OnSubmit with the new email. Cancel runs
 * CancelForm, which asks before dropping an unsaved edit.
 */
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using QuateNor.Shared.Resources;
using Common.Libs.Extensions;
using Common.Localization;
using Common.Libs;

namespace QuateNor.Client.Pages.Payroll
{
    public class AddEmailDialog : ComponentBase
    {
        private Dialog? _emailDialogComponent;
        private Metronic.Components.Forms.InputEdit? _email;

        /// <summary>
        /// Raised with the saved email only after the PUT completes without throwing, so a parent
        /// can refresh its own copy.
        /// </summary>
        [Parameter] public EventCallback<string> OnSubmit { get; set; }

        /// <summary>
        /// The email passed to Show, kept so SubmitForm and CancelForm can tell whether the user
        /// changed anything.
        /// </summary>
        private string InitialValue { get; set; } = default!;

        [Inject] private ISweetAlertService SW { get; set; } = default!;

        [Inject] private HttpClient Http { get; set; } = default!;

        /// <summary>
        /// Keyed by field name; only the "Email" key is written here. Any entry makes SubmitForm
        /// refuse to send, and the same dictionary is handed to CustomValidationMessage for
        /// display.
        /// </summary>
        private Dictionary<string, string[]> FormValidationErrors = new();

        private EmailInput ModelToSubmit { get; set; } = new EmailInput();
        private static readonly Regex regex = new(@"^[a-zA-Z0-9._-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$");

        private string EMAIL
        {
            get { return ModelToSubmit.Email; }
            // The old error is removed first so that a corrected value clears it. Null or empty
            // text skips the pattern check, so a cleared field counts as valid and can be saved as
            // a change.
            set
            {
                ModelToSubmit.Email = value;
                FormValidationErrors.Remove("Email");

                if (!string.IsNullOrEmpty(ModelToSubmit.Email) && !regex.IsMatch(ModelToSubmit.Email) && !FormValidationErrors.ContainsKey("Email"))
                {
                    FormValidationErrors.Add("Email", [LocalResources.sEmailIsNotValid]);
                }
            }
        }

        /// <summary>
        /// Sent as the PUT body: Afm identifies the person and Email carries the new value. Email
        /// allows empty strings, so its Required attribute rejects only null.
        /// </summary>
        record EmailInput
        {
            [Required(AllowEmptyStrings = false, ErrorMessageResourceName = nameof(LocalResources.sIsRequired), ErrorMessageResourceType = typeof(LocalResources))]
            public string Afm { get; set; } = default!;

            [Required(AllowEmptyStrings = true, ErrorMessageResourceName = nameof(LocalResources.sIsRequired), ErrorMessageResourceType = typeof(LocalResources))]
            public string Email { get; set; } = default!;
        }

        /// <summary>
        /// Lays out the dialog with Save wired to SubmitForm and Cancel to CancelForm, and a body
        /// holding the email input and its validation message.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Metronic.Components.Modals.Dialog>(0);
            __builder.AddComponentParameter(1, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {Metronic.Enums.ModalSize.Large }));
            __builder.AddComponentParameter(2, "HeaderText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(QuateNor.Shared.Resources.LocalResources.sInsertEmail));
            __builder.AddComponentParameter(3, "SaveButtonText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Common.Localization.GlobalResources.sSave));
            __builder.AddComponentParameter(4, "CloseButtonText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Common.Localization.GlobalResources.sCancel));
            __builder.AddComponentParameter(5, "OnSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Func<Task<bool>>>(this.SubmitForm));
            __builder.AddComponentParameter(6, "OnCancel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Func<Task<bool>>>(this.CancelForm));
            __builder.AddAttribute(7, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Metronic.Components.Containers.Div>(8);
                __builder2.AddComponentParameter(9, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {Metronic.Enums.Height.Row }));
                __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Metronic.Components.Forms.InputEdit>(11);
                    // With binding on input, ValueChanged fires on every keystroke, so the EMAIL
                    // setter validates while the user types rather than on blur.
                    __builder3.AddComponentParameter(12, "BindValueOnInput", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(13, "Label", "Email");
                    __builder3.AddComponentParameter(14, "Classes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new System.Enum[] {Metronic.Enums.Margin.Bottom10 }));
                    __builder3.AddComponentParameter(15, "Autocomplete", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(16, "Name", "Email");
                    __builder3.AddComponentParameter(17, "Required", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(18, "Placeholder", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(QuateNor.Shared.Resources.LocalResources.sInsertEmail));
                    __builder3.AddComponentParameter(19, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EMAIL));
                    __builder3.AddComponentParameter(20, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => EMAIL = __value, EMAIL))));
                    // Show and CancelForm call SetValue through this reference, so it must be
                    // captured before either runs.
                    __builder3.AddComponentReferenceCapture(21, (__value) => {
                        _email = (Metronic.Components.Forms.InputEdit)__value;
                    }
                    );
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(22, "\r\n            ");
                    __builder3.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(23);
                    // Must match the "Email" key that the EMAIL setter adds to
                    // FormValidationErrors, or the error would not appear.
                    __builder3.AddComponentParameter(24, "For", "Email");
                    __builder3.AddComponentParameter(25, "ValidationErrors", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.Dictionary<string, string[]>>(this.FormValidationErrors));
                    __builder3.CloseComponent();
                }
                )
                );
                __builder2.CloseComponent();
            }
            )
            );
            // SubmitForm and the button helpers use this reference to hide the dialog and toggle
            // its buttons.
            __builder.AddComponentReferenceCapture(26, (__value) => {
                _emailDialogComponent = (Metronic.Components.Modals.Dialog)__value;
            }
            );
            __builder.CloseComponent();
        }


        /// <summary>
        /// Requires the dialog to have rendered once, since both captured references are
        /// dereferenced here. Example: Show("x", "") fills the model with Afm "x", an empty Email
        /// and an empty InitialValue, and blanks the input.
        /// </summary>
        public async Task Show(string afm, string email)
        {
            FormValidationErrors.Clear();
            FormValidationErrors = [];

            ModelToSubmit = new EmailInput();
            ModelToSubmit.Afm = afm;
            ModelToSubmit.Email = email;
            InitialValue = email;

            // The input is set to the email, or cleared when there is none, so it never keeps
            // what it showed for a previous person.
            if (!string.IsNullOrEmpty(email))
            {
                _email!.SetValue(email);
            }
            else
            {
                _email!.SetValue(string.Empty);
            }

            await _emailDialogComponent!.Show();
        }

        /// <summary>
        /// The bool goes back to the dialog; it is true only after the PUT succeeds and OnSubmit
        /// has run.
        /// </summary>
        public async Task<bool> SubmitForm()
        {
            try
            {
                // Assigning through the setter re-runs the pattern check, so the value about to be
                // sent is validated even if no keystroke occurred.
                EMAIL = ModelToSubmit.Email;

                if (FormValidationErrors?.Any() == true)
                {
                    return false;
                }

                if (InitialValue == EMAIL)
                {
                    await SW.ShowAlertInfo(LocalResources.sNoChangesFound);
                    await _emailDialogComponent!.Hide();
                    return false;
                }

                await DisableButtons();

                // If this throws, the catch shows the exception message and returns false, and
                // OnSubmit is not raised.
                await Http.PutResponse($"payroll/email", ModelToSubmit);

                await OnSubmit.InvokeAsync(ModelToSubmit.Email);
                await _emailDialogComponent!.Hide();

                return true;
            }
            catch (Exception e)
            {
                await SW.ShowAlertError(e.Message, GlobalResources.sError);
                return false;
            }
            finally
            {
                // Runs on every exit, including the validation and no-change returns, where the
                // buttons were never disabled.
                await EnableButtons();
            }
        }

        /// <summary>
        /// Returns false to the dialog when the user dismisses the confirmation; the question is
        /// asked only for a non-empty value that differs from InitialValue.
        /// </summary>
        private async Task<bool> CancelForm()
        {
            if (!string.IsNullOrEmpty(this.EMAIL) && InitialValue != this.EMAIL)
            {
                if ((await SW.ShowConfirmation(LocalResources.sSaveQuestion, null, true, true, true, GlobalResources.sOk, GlobalResources.sCancel)).IsDismissed)
                {
                    return false;
                }
            }

            // Clearing the input and errors here means a later Show starts without leftover text
            // or messages.
            _email!.SetValue(string.Empty);
            FormValidationErrors.Clear();

            return true;
        }

        /// <summary>
        /// Undoes DisableButtons: re-enables both buttons and stops the busy indicator on Save.
        /// </summary>
        private async Task EnableButtons()
        {
            _emailDialogComponent!.DefaultCloseButton.Enabled = true;
            _emailDialogComponent.DefaultSaveButton.Enabled = true;
            await _emailDialogComponent.DefaultSaveButton.StopIndicator();
        }

        /// <summary>
        /// Blocks a second save or a close while the PUT is in flight, and shows progress on the
        /// Save button.
        /// </summary>
        private async Task DisableButtons()
        {
            _emailDialogComponent!.DefaultCloseButton.Enabled = false;
            _emailDialogComponent.DefaultSaveButton.Enabled = false;
            await _emailDialogComponent.DefaultSaveButton.StartIndicator();
        }
    }
}
