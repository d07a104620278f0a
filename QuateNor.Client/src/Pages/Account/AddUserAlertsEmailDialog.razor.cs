/*
 * Shows a modal dialog for entering the email address that taxpayer alerts go to, validates it as
 * the user types, and saves it with an HTTP PUT. A parent calls Show with the current address,
 * which fills the model and opens the dialog. The dialog's save and cancel buttons call SubmitForm
 * and CancelForm. The EMAIL property writes to the shared ModelToSubmit and keeps
 * FormValidationErrors in step with the regex. The rendered validation message reads that
 * dictionary. A successful save passes the new address back through OnSubmit.
 */
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.TaxpayerAlert;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Shared.Resources;
using Common.Libs.Extensions;

namespace QuateNor.Client.Pages.Account
{
    public partial class AddUserAlertsEmailDialog : ComponentBase
    {

        /// <summary>
        /// Both references are set only by the reference captures in BuildRenderTree, so Show and
        /// the button helpers must run after the first render.
        /// </summary>
        private Dialog _emailDialogComponent;
        private InputEdit _email;

        [Parameter] public EventCallback<string> OnSubmit  { get; set; }
        
        private string InitialValue { get; set; }
        

        /// <summary>
        /// Keyed by the model property name, which matches the "Email" key the validation message
        /// is rendered with.
        /// </summary>
        Dictionary<string, string[]> FormValidationErrors = new Dictionary<string, string[]>();
        protected TaxpayerAlertsEmailDto ModelToSubmit = new TaxpayerAlertsEmailDto();

        static readonly System.Text.RegularExpressions.Regex regex = new(@"^[a-zA-Z0-9._-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$");

        /// <summary>
        /// The component and its parameters are added through the RenderTreeBuilder API, and the
        /// Body and ChildContent fragments nest the input and its validation message inside the
        /// dialog.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Dialog>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { (ModalSize)1 });
            builder.AddComponentParameter(2, "HeaderText", LocalResources.sInsertEmail);
            builder.AddComponentParameter(3, "SaveButtonText", GlobalResources.sSave);
            builder.AddComponentParameter(4, "CloseButtonText", GlobalResources.sCancel);
            // The dialog awaits these Func<Task<bool>> delegates and receives their bool results.
            builder.AddComponentParameter(5, "OnSubmit", new Func<Task<bool>>(SubmitForm));
            builder.AddComponentParameter(6, "OnCancel", new Func<Task<bool>>(CancelForm));
            builder.AddAttribute(7, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<Div>(8);
                bodyBuilder.AddComponentParameter(9, "Classes", new Enum[] { (Height)28 });
                bodyBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<InputEdit>(11);
                    contentBuilder.AddComponentParameter(12, "BindValueOnInput", true);
                    contentBuilder.AddComponentParameter(13, "Label", "Email");
                    contentBuilder.AddComponentParameter(14, "Classes", new Enum[] { (Margin)137 });
                    contentBuilder.AddComponentParameter(15, "Autocomplete", false);
                    contentBuilder.AddComponentParameter(16, "Name", "Email");
                    contentBuilder.AddComponentParameter(17, "Required", false);
                    contentBuilder.AddComponentParameter(18, "Placeholder", LocalResources.sInsertEmail);
                    contentBuilder.AddComponentParameter(19, "Value", EMAIL);
                    // Every value the input reports goes through the EMAIL setter, so validation
                    // reruns on each change.
                    contentBuilder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EMAIL = value));
                    contentBuilder.AddComponentReferenceCapture(21, value => _email = (InputEdit)value);
                    contentBuilder.CloseComponent();

                    contentBuilder.OpenComponent<CustomValidationMessage>(23);
                    contentBuilder.AddComponentParameter(24, "For", "Email");
                    contentBuilder.AddComponentParameter(25, "ValidationErrors", FormValidationErrors);
                    contentBuilder.CloseComponent();
                }));
                bodyBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(26, value => _emailDialogComponent = (Dialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The setter validates as well as stores, so any assignment refreshes the error entry.
        /// </summary>
        private string EMAIL
        {
            get
            {
                return ModelToSubmit.Email;
            }
            set
            {
                ModelToSubmit.Email = value;
                
                // The old entry is removed first, so a now-valid value clears its error and an
                // invalid one gets exactly one entry. A null value is tested as the empty string,
                // which fails.
                FormValidationErrors.Remove(nameof(TaxpayerAlertsEmailDto.Email));
                if (!regex.IsMatch(ModelToSubmit.Email ?? string.Empty))
                {
                    if (!FormValidationErrors.ContainsKey(nameof(TaxpayerAlertsEmailDto.Email)))
                    {
                        FormValidationErrors.Add(nameof(TaxpayerAlertsEmailDto.Email), new string[] { LocalResources.sEmailIsNotValid });
                    }
                }
            }
        }

        /// <summary>
        /// Show resets the errors and the model so that values from an earlier opening do not
        /// remain.
        /// </summary>
        public async Task Show(string email)
        {
            FormValidationErrors.Clear();
            FormValidationErrors = new Dictionary<string, string[]>();
            ModelToSubmit = new TaxpayerAlertsEmailDto();
            ModelToSubmit.Email = email;

            InitialValue = email;
            
            // The input is pushed only a non-empty address. On an empty one it keeps its current
            // text, which CancelForm clears.
            if (!string.IsNullOrEmpty(email))
            {
                _email.SetValue(email);
            }

            await _emailDialogComponent.Show();
        }

        /// <summary>
        /// Show sets ModelToSubmit.Email directly and bypasses validation. Reassigning it through
        /// EMAIL here makes sure the value about to be sent has been checked.
        /// </summary>
        public async Task<bool> SubmitForm()
        {               
            EMAIL = ModelToSubmit.Email;

            if (FormValidationErrors.Any())
            {
                return false;
            }

            // If the address is unchanged, the dialog shows an info alert and closes without a
            // request. It still returns false.
            if (InitialValue == ModelToSubmit.Email)
            {
                await SW.ShowAlertInfo(LocalResources.sNoChangesFound);
                await _emailDialogComponent.Hide();
                return false;
            }
            
            try
            {
                // The buttons are disabled while the request runs. The finally block turns them
                // back on after success, after an exception shown as an error alert, and after the
                // dialog has been hidden.
                await DisableButtons();
                
                await Http.PutResponse("account/TaxpayerAlerts/email/update", ModelToSubmit);

                await OnSubmit.InvokeAsync(ModelToSubmit.Email);
                await _emailDialogComponent.Hide();

                return true;
            }
            catch (Exception ex)
            {
                await SW.ShowAlertError(ex.Message, GlobalResources.sError);
                return false;
            }
            finally
            {
                await EnableButtons();
            }
        }

        /// <summary>
        /// A confirmation appears only when a non-empty address differs from the one passed to
        /// Show. If the user dismisses it, false is returned and nothing is reset.
        /// </summary>
        private async Task<bool> CancelForm()
        {
            if(string.IsNullOrEmpty(EMAIL) == false && InitialValue != EMAIL)
            {
                var resultConfirm = await SW.ShowConfirmation(LocalResources.sSaveQuestion);
                if (resultConfirm.IsDismissed)
                {
                    return false;
                }
            }

            // The input and the errors are cleared so that the next Show starts empty when it is
            // given no address.
            _email.SetValue(string.Empty);

            FormValidationErrors.Clear();
            return true;
        }

        /// <summary>
        /// Pairs with DisableButtons: both buttons are toggled together, and the save button's
        /// indicator is started or stopped alongside them.
        /// </summary>
        private async Task EnableButtons()
        {
            _emailDialogComponent.DefaultCloseButton.Enabled = true;
            _emailDialogComponent.DefaultSaveButton.Enabled = true;

            await _emailDialogComponent.DefaultSaveButton.StopIndicator();
        }

        private async Task DisableButtons()
        {
            _emailDialogComponent.DefaultCloseButton.Enabled = false;
            _emailDialogComponent.DefaultSaveButton.Enabled = false;

            await _emailDialogComponent.DefaultSaveButton.StartIndicator();
        }

        [Inject]
        private ISweetAlertService SW { get; set; }

        [Inject]
        private HttpClient Http { get; set; }
    }

    
}
