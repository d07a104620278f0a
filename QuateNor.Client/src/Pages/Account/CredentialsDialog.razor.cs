/*
 * Shows a modal dialog for adding or editing one set of service credentials. The dialog holds a
 * service dropdown and username and password inputs, and BuildRenderTree builds it by hand.
 * Callers open it through Show, which resets the inputs, picks add or update mode and stores a
 * JSON snapshot of the starting model. The dialog's save and cancel hooks call SubmitForm and
 * CancelForm. The field setters and OnSelect2Change keep _formValidationErrors in step with the
 * inputs, and submission is refused while that map holds any entry. A successful save posts
 * _modelToSubmit to a create or update endpoint, hides the dialog and raises OnSubmit.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Common.Libs.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Common.Libs.Extensions;
using Common.Localization;
using Common.Shared.AccServices.Enums.Taxpayer;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;
using Dialog = Metronic.Components.Modals.Dialog;

namespace QuateNor.Client.Pages.Account
{
    public class CredentialsDialog : ComponentBase
    {
        /// <summary>
        /// Raised only after a successful create or update. In add mode it fires after the dialog
        /// is hidden; in update mode it fires before.
        /// </summary>
        [Parameter] public EventCallback OnSubmit { get; set; }

        [Inject] private ISweetAlertService SW { get; set; }
        [Inject] private HttpClient Http { get; set; }

        #region Private Fields

        private Select2<KeyValuePair<int, string>> _select = new();
        /// <summary>
        /// The last service accepted from the dropdown, which SubmitFormAdd checks again. Its
        /// starting value is a default pair (Key 0, Value null), which OnSelect2Change treats as no
        /// choice. Show resets it to null.
        /// </summary>
        private KeyValuePair<int, string>? _selectedEservice = new KeyValuePair<int, string>();

        private InputEdit _user;
        private InputEdit _pass;

        /// <summary>
        /// Filled by OnInitializedAsync and keyed by the integer value of each EServiceType.
        /// </summary>
        private Dictionary<int, string> _dropDownData = new();
        private Metronic.Components.Modals.Dialog _credentialsDialogComponent;

        /// <summary>
        /// Maps a field key (Source, Username or Password) to its messages. These keys are the same
        /// For values given to the CustomValidationMessage components, and any entry blocks both
        /// submit paths.
        /// </summary>
        private Dictionary<string, string[]> _formValidationErrors = new Dictionary<string, string[]>();
        /// <summary>
        /// The credentials Show was given, or a fresh object in add mode. SubmitFormUpdate copies
        /// its Id and Source onto _modelToSubmit.
        /// </summary>
        private ServiceCredentialsDto _credentials = new();
        /// <summary>
        /// The model the inputs edit and the endpoints receive. Show replaces it each time the
        /// dialog opens.
        /// </summary>
        private ServiceCredentialsDto _modelToSubmit = new();

        /// <summary>
        /// JSON text of the starting model. It is null until Show first runs, and FormIsDirty
        /// compares against it.
        /// </summary>
        private string _initialModel;

        #endregion

        #region Public Fields

        public bool IsUpdate { get; set; }

        private bool DropdownIsDisabled { get; set; }

        #endregion

        /// <summary>
        /// Username input field.
        /// </summary>
        private string Username
        {
            get => _modelToSubmit.Username;
            // Stores the value first and then checks it. A null or empty value adds one required
            // message under Username, never a second copy; any other text removes the entry.
            // SubmitFormAdd assigns the current value back to run this check on fields the user
            // never touched.
            set
            {
                _modelToSubmit.Username = value;

                // Basic validation rules
                if (String.IsNullOrEmpty(_modelToSubmit.Username))
                {
                    if (!_formValidationErrors.ContainsKey("Username"))
                        _formValidationErrors.Add("Username",
                            new[] { LocalResources.sIsRequired });
                }
                else
                    _formValidationErrors.Remove("Username");
            }
        }

        /// <summary>
        /// Password input field.
        /// </summary>
        private string Password
        {
            get => _modelToSubmit.Password;
            // Same rule as Username, kept under the Password key.
            set
            {
                _modelToSubmit.Password = value;

                // Basic validation rules
                if (String.IsNullOrEmpty(_modelToSubmit.Password))
                {
                    if (!_formValidationErrors.ContainsKey("Password"))
                        _formValidationErrors.Add("Password",
                            new[] { LocalResources.sIsRequired });
                }
                else
                    _formValidationErrors.Remove("Password");
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals at each call site so Blazor's diff can match frames
        /// across renders. On every render the inputs receive Value from the current model and
        /// write back through the property setters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Dialog>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { ModalSize.Large });
            builder.AddComponentParameter(2, "Scrollable", true);
            builder.AddComponentParameter(3, "HeaderText",
                IsUpdate ? LocalResources.sEditCredentials : LocalResources.sAddCredentials);
            builder.AddComponentParameter(4, "SaveButtonText", GlobalResources.sSave);
            builder.AddComponentParameter(5, "CloseButtonText", GlobalResources.sCancel);
            builder.AddComponentParameter(6, "OnSubmit", new Func<Task<bool>>(SubmitForm));
            builder.AddComponentParameter(7, "OnCancel", new Func<Task<bool>>(CancelForm));
            builder.AddAttribute(8, "Body", (RenderFragment)(body =>
            {
                // Service dropdown
                body.OpenComponent<Select2<KeyValuePair<int, string>>>(9);
                body.AddComponentParameter(10, "Data", _dropDownData);
                // In add mode, items with Key 0 are hidden and only keys below 10 are enabled. In
                // update mode every item is visible and enabled. For example, in add mode an item
                // with key 12 is listed but cannot be picked.
                body.AddComponentParameter(11, "ItemVisible",
                    new Func<KeyValuePair<int, string>, bool>(itm => IsUpdate || !IsUpdate && itm.Key != 0));
                body.AddComponentParameter(12, "ItemEnabled",
                    new Func<KeyValuePair<int, string>, bool>(itm => IsUpdate || !IsUpdate && itm.Key < 10));
                body.AddComponentParameter(13, "AllowClear", true);
                body.AddComponentParameter(14, "Placeholder", LocalResources.sSelectServicePlaceholder);
                // Passed as a function rather than a bool, so the dropdown reads
                // DropdownIsDisabled whenever it calls it, not at render time.
                body.AddComponentParameter(15, "Disabled", new Func<bool>(() => DropdownIsDisabled));
                body.AddComponentParameter(16, "WidthMin", WidthMin.W200Px);
                body.AddComponentParameter(17, "OnChange",
                    new EventCallback<KeyValuePair<int, string>>(this,
                        new Func<KeyValuePair<int, string>?, Task>(OnSelect2Change)));
                // Show uses this captured reference to clear the selection and to set one.
                body.AddComponentReferenceCapture(18,
                    value => _select = (Select2<KeyValuePair<int, string>>)value);
                body.CloseComponent();

                body.OpenComponent<CustomValidationMessage>(20);
                body.AddComponentParameter(21, "For", "Source");
                body.AddComponentParameter(22, "ValidationErrors", _formValidationErrors);
                body.CloseComponent();

                // Username input
                body.OpenComponent<InputEdit>(24);
                body.AddComponentParameter(25, "BindValueOnInput", true);
                body.AddComponentParameter(26, "Label", LocalResources.sUsername);
                body.AddComponentParameter(27, "Classes", new Enum[] { Margin.MB5 });
                body.AddComponentParameter(28, "Autocomplete", false);
                body.AddComponentParameter(29, "Name", "Username");
                body.AddComponentParameter(30, "Required", true);
                body.AddComponentParameter(31, "Placeholder", LocalResources.sUsername);
                body.AddComponentParameter(32, "Value", Username);
                body.AddComponentParameter(33, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Username = value));
                body.AddComponentReferenceCapture(34, value => _user = (InputEdit)value);
                body.CloseComponent();

                body.OpenComponent<CustomValidationMessage>(36);
                body.AddComponentParameter(37, "For", "Username");
                body.AddComponentParameter(38, "ValidationErrors", _formValidationErrors);
                body.CloseComponent();

                // Password input
                body.OpenComponent<InputEdit>(40);
                body.AddComponentParameter(41, "BindValueOnInput", true);
                body.AddComponentParameter(42, "Label", LocalResources.sPassword);
                body.AddComponentParameter(43, "Classes", new Enum[] { Margin.MB5 });
                body.AddComponentParameter(44, "Autocomplete", false);
                body.AddComponentParameter(45, "Name", "Password");
                body.AddComponentParameter(46, "Required", true);
                body.AddComponentParameter(47, "ControlType", FormControlType.Password);
                body.AddComponentParameter(48, "EnablePasswordIcon", true);
                body.AddComponentParameter(49, "Placeholder", LocalResources.sPassword);
                body.AddComponentParameter(50, "Value", Password);
                body.AddComponentParameter(51, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Password = value));
                body.AddComponentReferenceCapture(52, value => _pass = (InputEdit)value);
                body.CloseComponent();

                body.OpenComponent<CustomValidationMessage>(54);
                body.AddComponentParameter(55, "For", "Password");
                body.AddComponentParameter(56, "ValidationErrors", _formValidationErrors);
                body.CloseComponent();
            }));
            // Show, EnableButtons and DisableButtons all go through this reference, so they fail
            // if called before the first render has captured it.
            builder.AddComponentReferenceCapture(57,
                value => _credentialsDialogComponent = (Dialog)value);
            builder.CloseComponent();
        }

        #region Privates

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Builds an integer-to-name map from EServiceType; ACC and None are then removed so
            // the dropdown never offers them.
            Dictionary<int, string> dict = Common.Libs.Extensions.EnumExtensions.ToDictionary<EServiceType>();
            
            dict.Remove((int)EServiceType.ACC);
            dict.Remove((int)EServiceType.None);
            
            _dropDownData = dict.ToDictionary(x => x.Key, x => x.Value);
        }

        public async Task<bool> SubmitForm()
        {
            if (IsUpdate)
                return await SubmitFormUpdate();
            else
                return await SubmitFormAdd();
        }

        private Task OnSelect2Change(KeyValuePair<int, string>? selectedValue)
        {
            // A missing pair, or one whose text is null or empty, counts as no service. The
            // required message is stored under Source once, and the model's Source keeps its
            // previous value.
            if (!selectedValue.HasValue ||
                String.IsNullOrEmpty(selectedValue.Value.Value))
            {
                if (!_formValidationErrors.ContainsKey("Source"))
                    _formValidationErrors.Add("Source",
                        new[] { LocalResources.sIsRequired });

                return Task.FromResult<EServiceType?>(null);
            }

            // A real choice clears the Source error, remembers the pair and casts its Key back to
            // EServiceType.
            _formValidationErrors.Remove("Source");
            _selectedEservice = selectedValue;
            _modelToSubmit.Source = (EServiceType)_selectedEservice.Value.Key;

            return Task.CompletedTask;
        }
        
        private async Task<bool> SubmitFormAdd()
        {
            // Self-assignment runs the setters' required checks, so an empty field the user never
            // edited still blocks submission.
            Username = _modelToSubmit.Username;
            Password = _modelToSubmit.Password;

            // Called with the stored pair. After Show with neither credentials nor type this is
            // null, so a Source error is added unless the user picked a service. When Show got a
            // type, the stored pair carries that key and the enum name, so it passes.
            await this.OnSelect2Change(_selectedEservice);

            // Basic validation before sending the form
            if (_formValidationErrors?.Any() == true)
                return false;

            // Buttons are disabled only after validation passes, so the early return needs no
            // re-enabling. The finally block turns them back on after either success or an
            // exception.
            try
            {
                await DisableButtons();

                await Http.Post($"account/credentials/create", _modelToSubmit);

                await _credentialsDialogComponent.Hide();
                await OnSubmit.InvokeAsync();
                return true;
            }
            catch (WebApiException e)
            {
                await SW.ShowAlertError(e.Message, GlobalResources.sError);
                return false;
            }
            catch (Exception e)
            {
                await SW.ShowAlertError(e.Message, GlobalResources.sError);
                return false;
            }
            finally
            {
                await EnableButtons();
            }
        }

        private async Task<bool> SubmitFormUpdate()
        {
            // Id and Source always come from _credentials, so the locked dropdown cannot change
            // them. Unlike the add path, the fields are not checked again here, so only errors
            // raised by earlier edits block the save.
            _modelToSubmit.Id = _credentials.Id;
            _modelToSubmit.Source = _credentials.Source;

            // Basic validation before sending the form
            if (_formValidationErrors?.Any() == true)
                return false;
            else if (!FormIsDirty(_modelToSubmit))
            {
                // Nothing differs from the snapshot: the user is told so, the dialog is hidden,
                // and false is returned without posting.
                await SW.ShowAlertInfo(LocalResources.sNoChangesFound);
                await _credentialsDialogComponent.Hide();
                return false;
            }

            try
            {
                await DisableButtons();

                await Http.Post($"account/credentials/update", _modelToSubmit);
                // OnSubmit is raised before Hide here, the reverse of the order in SubmitFormAdd.
                await OnSubmit.InvokeAsync();
                await _credentialsDialogComponent.Hide();
                return true;
            }
            catch (WebApiException e)
            {
                await SW.ShowAlertError(e.Message, GlobalResources.sError);
                return false;
            }
            catch (Exception e)
            {
                await SW.ShowAlertError(e.Message, GlobalResources.sError);
                return false;
            }
            finally
            {
                await EnableButtons();
            }
        }

        /// <summary>
        /// Calls into the captured _pass, _user, _select and dialog references, so it must run
        /// after the first render. Passing credentials opens update mode with a locked dropdown.
        /// Passing only a type opens add mode with that service preset and locked. Passing neither
        /// opens add mode with a free dropdown.
        /// </summary>
        public async Task Show(ServiceCredentialsDto credentials = null, EServiceType? type = null)
        {
            await _pass.ResetPasswordVisibility();

            _modelToSubmit = new ServiceCredentialsDto();
            _user.SetValue(string.Empty);
            _pass.SetValue(string.Empty);

            //Resetting dropdown data
            await _select.ClearSelectedItems();
            _selectedEservice = null;

            // Resetting validation data
            _formValidationErrors.Clear();
            // Each opening passes a new dictionary instance to the validation message components
            // on the next render.
            _formValidationErrors = new Dictionary<string, string[]>();

            if (credentials is not null)
            {
                // The snapshot is taken first and _modelToSubmit is a copy made from it, so later
                // edits through Username and Password change neither the passed object nor this
                // string; FormIsDirty compares against this text.
                _initialModel = JsonSerializer.Serialize(credentials);
                _modelToSubmit = JsonSerializer.Deserialize<ServiceCredentialsDto>(_initialModel);
                IsUpdate = true;
                DropdownIsDisabled = true;
                // Re-renders with the update header and locked dropdown before the selection and
                // inputs are filled in.
                await InvokeAsync(StateHasChanged);

                // Kept so SubmitFormUpdate can take Id and Source from it.
                _credentials = credentials;

                await _select.SetSelectedItems(new object[] { credentials.Source });

                _user.SetValue(credentials.Username);
                _pass.SetValue(credentials.Password);
            }
            else
            {
                if (type is null)
                {
                    // The snapshot of an empty model serializes the same as the fresh
                    // _modelToSubmit, so the form stays clean until an edit.
                    _initialModel = JsonSerializer.Serialize(new ServiceCredentialsDto());
                    IsUpdate = false;
                    DropdownIsDisabled = false;
                    _credentials = new ServiceCredentialsDto();
                }
                else
                {
                    IsUpdate = false;
                    DropdownIsDisabled = true;

                    _credentials = new ServiceCredentialsDto();
                    _credentials.Source = type;

                    // The snapshot includes Source, and the same Source is set on _modelToSubmit
                    // below, so both serialize alike until an edit. A field left as an empty
                    // string rather than null still serializes differently, so the form counts as
                    // dirty.
                    _initialModel = JsonSerializer.Serialize(_credentials);
                    await _select.SetSelectedItems(new object[] { ((int)type) });
                    _modelToSubmit.Source = type;
                    // Uses the enum name as the text, which is never empty, so OnSelect2Change
                    // accepts this pair at submit.
                    _selectedEservice = new KeyValuePair<int, string>(((int)type), type.Value.ToString());
                }
            }

            await InvokeAsync(StateHasChanged);

            await _credentialsDialogComponent.Show();
        }

        private async Task<bool> CancelForm()
        {
            // A dirty form asks for confirmation and returns false when the result reports
            // IsDismissed. A clean form returns true without asking.
            if (FormIsDirty(_modelToSubmit)
                && ((await SW.ShowConfirmation(LocalResources.sSaveQuestion,
                    showConfirmButton: true, showCancelButton: true)).IsDismissed))
                return false;
            return true;
        }

        private bool FormIsDirty(ServiceCredentialsDto dto)
        {
            // Compares whole JSON texts, so any field difference counts, including null against an
            // empty string. If Show never ran, _initialModel is null, the comparison yields null,
            // which is not false, and the form is treated as clean.
            return _initialModel?.Equals(JsonSerializer.Serialize(dto)) == false;
        }

        private async Task EnableButtons()
        {
            // Undoes DisableButtons: both default buttons become usable again and the save
            // button's indicator stops.
            _credentialsDialogComponent.DefaultCloseButton.Enabled = true;
            _credentialsDialogComponent.DefaultSaveButton.Enabled = true;

            await _credentialsDialogComponent.DefaultSaveButton.StopIndicator();
        }

        private async Task DisableButtons()
        {
            // Locks both default buttons and starts the save button's indicator while a request is
            // in flight.
            _credentialsDialogComponent.DefaultCloseButton.Enabled = false;
            _credentialsDialogComponent.DefaultSaveButton.Enabled = false;

            await _credentialsDialogComponent.DefaultSaveButton.StartIndicator();
        }

        #endregion
    }
}
