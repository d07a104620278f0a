/*
 * Drives a five-step modal wizard that links supplier contracts to the current tenant. The steps
 * are picking a supplier category, picking a company, entering that company's credentials,
 * choosing which returned contracts to add, and syncing their bill history. Show loads the
 * supplier catalogue, and the category and company lists are derived from it in memory. The
 * credentials go to the server, which returns the contracts; the new ones are posted back and a
 * history sync then runs without being awaited. _currentStep is the single state value that
 * IncreaseStep, DecreaseStep, the footer buttons and the cascaded stepper all read, and closing
 * the dialog resets every piece of wizard state through ClearDataOnClose.
 */
using Common.Libs.Extensions;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Components.Stepper;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Common.Libs.Exceptions;
using QuateNor.Client.Services;
using QuateNor.Client.Widgets.StepperContent.Ebills;
using QuateNor.Shared.Models.EBills;
using Common.Shared.AccServices.DataTransferObjects.Supplier;
using Common.Shared.AccServices.Enums.Supplier;
using System.Net.Http.Json;
using Common.Shared.AccServices.DataTransferObjects.Base;

namespace QuateNor.Client.Widgets.Dialogs.Ebills;

public class EbillsDialogWizard : KTComponent, IDisposable
{
    #region Def

    /// <summary>
    /// Wizard steps numbered from 1 so they match the stepper's StepNumber values; the code moves
    /// between steps by adding or subtracting 1 on _currentStep, so the values must stay
    /// consecutive.
    /// </summary>
    private enum SupplierStep
    {
        Category = 1,
        Supplier,
        Authentication,
        Supply,
        Completed
    }

    private Dialog _ebillWizardDialog = default!;

    /// <summary>
    /// Current step as an int, cascaded to the stepper as "CurrentStep"; compared against
    /// SupplierStep values throughout.
    /// </summary>
    private int _currentStep = (int)SupplierStep.Category;
    /// <summary>
    /// Label of the primary footer button; it changes to the retrieve or close text on the Supply
    /// and Completed steps and goes back to the next text on DecreaseStep and Show.
    /// </summary>
    private string _nextButtonText = Shared.Resources.LocalResources.sNextButton;
    /// <summary>
    /// Link shown in the authentication hint, taken from the chosen company's catalogue entry;
    /// empty when none is found.
    /// </summary>
    private string _supplierUrl = string.Empty;
    /// <summary>
    /// Tooltip shown beside contracts that already exist in the database.
    /// </summary>
    private readonly string _tooltipInfo = Shared.Resources.LocalResources.sContractActivated;

    /// <summary>
    /// Category chosen in step 1; it filters the company list and picks which contract details are
    /// rendered.
    /// </summary>
    private SupplierType _supplierType;
    /// <summary>
    /// Chosen company, null until FindSupplierUrl runs and reset to null when going back to the
    /// Category step.
    /// </summary>
    private SupplierCompany? _company;

    /// <summary>
    /// Selection flags that decide whether the next button is enabled when a step is re-entered.
    /// </summary>
    private bool _isSupplierTypeSelected = false;
    private bool _isCompanySelected = false;

    /// <summary>
    /// True while the bill-history sync runs; CancelForm refuses to close the dialog and the
    /// Completed click does not navigate while it is set.
    /// </summary>
    public bool _isSyncInProgress = false;

    /// <summary>
    /// Component references filled by reference capture in BuildFooter and BuildAuthenticationStep;
    /// they are used to toggle enabled state, set values and show the progress indicator.
    /// </summary>
    private Button _nextBtn = default!;
    private Button _backBtn = default!;

    private InputEdit _userInput = default!;
    private InputEdit _passInput = default!;

    /// <summary>
    /// Text shown on the Completed step, set to wait, failed or completed by
    /// CreateContractsBillsHistory.
    /// </summary>
    private string _status = default!;
    /// <summary>
    /// Set only after the create-contracts post succeeds; IncreaseStep starts the history sync on
    /// Completed only when it is true.
    /// </summary>
    private bool _newContractsAdded = false;
    #endregion

    #region Model Properties

    /// <summary>
    /// Field-name-keyed error messages that the CustomValidationMessage components read; it is
    /// filled by the property setters, or replaced entirely by server validation errors in
    /// SubmitForm.
    /// </summary>
    private Dictionary<string, string[]> _formValidationErrors = [];
    /// <summary>
    /// Credentials and company posted to eBills/contracts; replaced with a fresh instance when the
    /// dialog closes.
    /// </summary>
    private SupplierCredentialsDto _modelToSubmit = new();
    #endregion

    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private IToastService Toast { get; set; } = default!;
    [Inject] private ISweetAlertService SW { get; set; } = default!;

    [Inject] private TenantStateService TenantState { get; set; } = default!;

    /// <summary>
    /// Raised only after the bill-history sync finishes without an exception.
    /// </summary>
    [Parameter] public EventCallback OnSuccessFullContractsCreation { get; set; }

    /// <summary>
    /// Wraps the model's username so every write also keeps the required-field error in sync: an
    /// empty value adds a single entry (checked first because Dictionary.Add throws on a duplicate
    /// key), and a non-empty value removes it.
    /// </summary>
    private string Username
    {
        get => _modelToSubmit.Username;
        set
        {
            _modelToSubmit.Username = value;

            if (string.IsNullOrEmpty(_modelToSubmit.Username))
            {
                if (!_formValidationErrors.ContainsKey(nameof(Username)))
                    _formValidationErrors.Add(nameof(Username), [Shared.Resources.LocalResources.sIsRequired]);
            }
            else
                _formValidationErrors.Remove(nameof(Username));
        }
    }
    /// <summary>
    /// Same write-through and required check as Username, for the password.
    /// </summary>
    private string Password
    {
        get => _modelToSubmit.Password;
        set
        {
            _modelToSubmit.Password = value;

            if (string.IsNullOrEmpty(_modelToSubmit.Password))
            {
                if (!_formValidationErrors.ContainsKey(nameof(Password)))
                    _formValidationErrors.Add(nameof(Password), [Shared.Resources.LocalResources.sIsRequired]);
            }
            else
                _formValidationErrors.Remove(nameof(Password));
        }
    }

    /// <summary>
    /// Full supplier catalogue from the server; the category and company lists and the URLs are all
    /// derived from it.
    /// </summary>
    private List<SupplierDto> _suppliersList = [];
    /// <summary>
    /// Distinct categories, in the order they first appear in the catalogue.
    /// </summary>
    private List<SupplierType> _supplierTypes = [];
    private List<SupplierCompany> _supplierCompanies = [];

    /// <summary>
    /// Server response holding the credentials and every contract found for them, each flagged
    /// ExistsInDatabase.
    /// </summary>
    private ProviderContractDto _providerInfo = new();
    /// <summary>
    /// Payload for create-contracts and the history sync; in SubmitForm its ContractListInfo is set
    /// to the same list object as _selectedContracts, so checkbox changes flow straight into it.
    /// </summary>
    private ProviderContractDto _providerWithSelectedContracts = new();
    private List<ContractInfoDto> _selectedContracts = [];

    /// <summary>
    /// Stored credentials fetched for the Eyath company to pre-fill the inputs.
    /// </summary>
    private EyathCredentialsDto _eyathCredentialsDto = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads the catalogue before opening. With no suppliers (a failed fetch leaves the list empty)
    /// it shows a warning and hides the dialog instead. Otherwise the next button starts disabled
    /// until a category is picked.
    /// </summary>
    public override async Task Show()
    {
        await GetSuppliers();

        if (_suppliersList?.Any() is not true)
        {
            await SW.ShowAlertWarning(Shared.Resources.LocalResources.sSthWentWrong);

            await _ebillWizardDialog.Hide();
            return;
        }

        _nextBtn.Enabled = false;
        _nextButtonText = Shared.Resources.LocalResources.sNextButton;
        await _ebillWizardDialog.Show();
    }

    /// <summary>
    /// OnHidden handler that returns the wizard to a blank Category step. New list instances are
    /// assigned here, which also breaks the link between _selectedContracts and the payload until
    /// SubmitForm sets it up again.
    /// </summary>
    private async Task ClearDataOnClose()
    {
        _currentStep = (int)SupplierStep.Category;
        _supplierUrl = string.Empty;

        _isSupplierTypeSelected = false;
        _isCompanySelected = false;
        _isSyncInProgress = false;

        _supplierTypes = [];
        _supplierCompanies = [];
        _providerInfo = new();
        _providerWithSelectedContracts = new();
        _selectedContracts = [];

        _formValidationErrors.Clear();
        _modelToSubmit = new();

        await ClearInputs();

        _newContractsAdded = false;
    }

    /// <summary>
    /// OnCancel handler; returning false keeps the dialog open.
    /// </summary>
    private async Task<bool> CancelForm()
    {
        // Before the Supply step, asks for confirmation only if the user has picked something or
        // typed a credential; dismissing the confirmation cancels the close.
        if (_currentStep < (int)SupplierStep.Supply && (_isSupplierTypeSelected || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password)))
        {
            var confirmation = await SW.ShowConfirmation(Shared.Resources.LocalResources.sSaveQuestion);
            if (confirmation.IsDismissed)
                return false;
        }
        // On the Supply step, asks only when there are contracts not yet in the database.
        if (_currentStep == (int)SupplierStep.Supply && _providerInfo.ContractListInfo.Any(x => !x.ExistsInDatabase))
        {
            var confirmation = await SW.ShowConfirmation(Shared.Resources.LocalResources.sSaveQuestion);
            if (confirmation.IsDismissed)
                return false;
        }

        // Checked after the confirmations, so a running sync blocks closing even after the user
        // confirms.
        if (_isSyncInProgress)
        {
            await SW.ShowAlertWarning(Shared.Resources.LocalResources.sSyncInProgressPlsWait);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the catalogue and rebuilds the category list. Example: entries Electricity/A,
    /// Water/B, Electricity/C give categories [Electricity, Water]. A null result or an exception
    /// leaves both lists unchanged; an exception is shown as a toast.
    /// </summary>
    private async Task GetSuppliers()
    {
        try
        {
            var result = await Http.GetModel<List<SupplierDto>>("eBills/suppliers");

            if (result is not null)
            {
                _suppliersList.Clear();
                _suppliersList.AddRange(result.ToList());

                _supplierTypes.Clear();
                _supplierTypes.AddRange(_suppliersList.DistinctBy(x => x.Category).Select(x => x.Category));
            }
        }
        catch (Exception ex)
        {
            await Toast.ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Category selection callback: it parses the category name (Enum.Parse throws on an unknown
    /// name), enables next and lists that category's companies. OrderBy on the enum sorts by its
    /// underlying numeric value, not by display name.
    /// </summary>
    private Task CreateSupplierLists(string type)
    {
        _isSupplierTypeSelected = true;
        _nextBtn.Enabled = true;
        _supplierType = (SupplierType)Enum.Parse(typeof(SupplierType), type);

        _supplierCompanies.Clear();
        _supplierCompanies.AddRange(_suppliersList.Where(x => x.Category.Equals(_supplierType)).OrderBy(x => x.Company).Select(x => x.Company).ToList());

        return Task.CompletedTask;
    }

    /// <summary>
    /// Company selection callback: it stores the company in the submit model and takes the URL of
    /// the first catalogue entry for it, or empty. A parse failure is turned into an error alert
    /// instead of escaping the handler.
    /// </summary>
    private Task FindSupplierUrl(string company)
    {
        try
        {
            _company = (SupplierCompany)Enum.Parse(typeof(SupplierCompany), company);
            _modelToSubmit.Company = _company;
            _supplierUrl = _suppliersList.Where(x => x.Company.Equals(_company)).FirstOrDefault()?.SupplierUrl ?? "";
            _isCompanySelected = true;
            _nextBtn.Enabled = true;

            return Task.CompletedTask;
        }
        catch (Exception)
        {
            return Task.FromResult(SW.ShowAlertError(Shared.Resources.LocalResources.sSthWentWrong));
        }
    }

    /// <summary>
    /// Fetches saved Eyath credentials and pushes them into the inputs; a null result leaves the
    /// inputs as they are.
    /// </summary>
    private async Task GetEyathCredentials()
    {
        try
        {
            var result = await Http.GetModel<EyathCredentialsDto>("ebills/get-eyath-credentials");

            if (result is not null)
            {
                _eyathCredentialsDto = result;

                _userInput.SetValue(_eyathCredentialsDto.Username);
                _passInput.SetValue(_eyathCredentialsDto.Password);
            }
        }
        catch (Exception)
        {
            await SW.ShowAlertError(Shared.Resources.LocalResources.sSthWentWrong);
        }
    }

    /// <summary>
    /// Advances one step and sets up the step being entered: it decides whether next is enabled,
    /// rebuilds lists, loads credentials, and picks the button text. Next starts disabled and each
    /// step case re-enables it when allowed.
    /// </summary>
    private async Task IncreaseStep()
    {
        _currentStep += 1;

        // Going past Completed hides the dialog; the step checks below then match nothing.
        if ((SupplierStep)_currentStep > SupplierStep.Completed) await _ebillWizardDialog.Hide();

        _nextBtn.Enabled = false;

        if (_currentStep == (int)SupplierStep.Category && _isSupplierTypeSelected)
        {
            _nextBtn.Enabled = true;
        }

        // Rebuilds the company list for the chosen category on entering Supplier, in the same way
        // and order as CreateSupplierLists.
        if (_currentStep == (int)SupplierStep.Supplier)
        {
            _supplierCompanies.Clear();
            await Task.Run(() => _supplierCompanies.AddRange(_suppliersList.Where(x => x.Category.Equals(_supplierType)).OrderBy(x => x.Company).Select(x => x.Company).ToList()));
        }
        if (_currentStep == (int)SupplierStep.Supplier && _isCompanySelected)
        {
            _nextBtn.Enabled = true;
        }

        // Entering Authentication always starts from empty inputs and no errors; for Eyath the
        // stored credentials are loaded afterwards, so they win over the clearing.
        if (_currentStep == (int)SupplierStep.Authentication)
        {
            await ClearInputs();
            _formValidationErrors.Clear();

            if (_company.Equals(SupplierCompany.Eyath))
                await GetEyathCredentials();

            _nextBtn.Enabled = true;
        }

        // When every contract already exists there is nothing to add, so the button becomes close.
        // Otherwise it becomes the retrieve text and both buttons are re-enabled. Back is disabled
        // either way, because the contracts were fetched with the submitted credentials.
        if (_currentStep == (int)SupplierStep.Supply)
        {
            if (_providerInfo.ContractListInfo.All(x => x.ExistsInDatabase))
            {
                _nextButtonText = Shared.Resources.LocalResources.sClose;
            }
            else
            {
                _nextButtonText = Shared.Resources.LocalResources.sRetrieveSupplierData;
                await EnableButtons();
            }
            _backBtn.Enabled = false;
        }
        else if (_currentStep == (int)SupplierStep.Completed)
        {
            _nextButtonText = Shared.Resources.LocalResources.sClose;

            // The sync is started without being awaited, through InvokeAsync, so the step change
            // renders first and the sync updates _status and re-renders on its own.
            if (_newContractsAdded)
                _ = InvokeAsync(CreateContractsBillsHistory);
        }
    }

    /// <summary>
    /// Goes back one step and always re-enables next. It also empties _selectedContracts, which may
    /// be the same list object as the payload's contract list.
    /// </summary>
    private Task DecreaseStep()
    {
        _nextButtonText = Shared.Resources.LocalResources.sNextButton;
        _selectedContracts.Clear();
        _currentStep -= 1;

        _nextBtn.Enabled = true;

        // Back to Category forgets the chosen company so the Supplier step needs a new pick;
        // _isSupplierTypeSelected is kept.
        if (_currentStep == (int)SupplierStep.Category)
        {
            _isCompanySelected = false;
            _company = null;
            return Task.CompletedTask;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Click handler for the primary button; what it does depends on the current step.
    /// </summary>
    private async Task OnButtonClickFunctionality()
    {
        // Authentication only advances through SubmitForm, and only after the server returns
        // contracts.
        if (_currentStep == (int)SupplierStep.Authentication)
        {
            await SubmitForm();
            return;
        }
        else if (_currentStep == (int)SupplierStep.Supply)
        {
            // With nothing new to add, the dialog is hidden and control then falls through to
            // IncreaseStep below.
            if (_providerInfo.ContractListInfo.All(x => x.ExistsInDatabase))
            {
                await _ebillWizardDialog.Hide();
            }
            else if (_providerInfo.ContractListInfo.Any(x => !x.ExistsInDatabase) && !_selectedContracts.Any())
            {
                await SW.ShowAlertInfo(Shared.Resources.LocalResources.sSelectContractFirst);
                return;
            }
            else
            {
                // SubmitContracts advances on its own after a successful post, so the shared
                // IncreaseStep is skipped.
                await SubmitContracts();
                return;
            }
        }
        else if (_currentStep == (int)SupplierStep.Completed && !_isSyncInProgress)
        {
            await _ebillWizardDialog.Hide();
            TenantState.NavigateTo("ebills/overview", false, false);
        }

        await IncreaseStep();
    }

    /// <summary>
    /// Posts the credentials and, if contracts come back, stores them and advances to Supply.
    /// </summary>
    private async Task SubmitForm()
    {
        try
        {
            // Assigning each value back to itself re-runs the setter check, so a field the user
            // never touched still gets its required error.
            Username = _modelToSubmit.Username;
            Password = _modelToSubmit.Password;

            if (_formValidationErrors?.Any() == true) return;

            await DisableButtons();
            await DisableInputs();
            _nextBtn.StartIndicator();

            // Buttons, inputs and the indicator are locked before the post; the finally block
            // unlocks them on every path.
            var result = await Http.PostModel<ProviderContractDto, SupplierCredentialsDto>("eBills/contracts", _modelToSubmit);

            if (result?.ContractListInfo?.Any() is true)
            {
                _providerInfo = result;
                // Links the payload to the live selection list, then pre-selects every contract
                // not already in the database. Example: contracts X (exists) and Y (new) give the
                // selection [Y].
                _providerWithSelectedContracts.ContractListInfo = _selectedContracts;
                _selectedContracts.AddRange(_providerInfo.ContractListInfo.Where(x => !x.ExistsInDatabase));

                _nextBtn.StopIndicator();
                await IncreaseStep();

                return;
            }
        }
        catch (RecordNotFoundException e)
        {
            await SW.ShowAlertInfo(e.Message);
        }
        catch (WebApiException x)
        {
            // Server validation errors replace the local error map, so the messages appear under
            // the fields; only an error with no field details falls back to a generic alert.
            _formValidationErrors = x.GetValidationErrors();

            if (_formValidationErrors?.Count > 0)
                return;
            else
                await SW.ShowAlertError(Shared.Resources.LocalResources.sSthWrongAndCredentials);
        }
        catch (Exception)
        {
            await SW.ShowAlertError(Shared.Resources.LocalResources.sSthWentWrong);
        }
        finally
        {
            _nextBtn.StopIndicator();
            await EnableButtons();
            await EnableInputs();
        }
    }

    /// <summary>
    /// Checkbox handler that keeps _selectedContracts in step with the ticks, matching contracts by
    /// supply number. A tick adds the contract from _providerInfo at most once; an untick removes
    /// the first selected entry with that number.
    /// </summary>
    private Task OnSelectedContract(ChangeEventArgs args, string value)
    {
        if (args?.Value is true)
        {
            ContractInfoDto? contractInfo = _providerInfo.ContractListInfo.FirstOrDefault(x => x.SupplyNumber.Equals(value));

            if (contractInfo is not null && !_selectedContracts.Contains(contractInfo))
            {
                _selectedContracts.Add(contractInfo);
            }
        }
        else
        {
            ContractInfoDto? contractInfoToRemove = _selectedContracts.FirstOrDefault(x => x.SupplyNumber.Equals(value));

            if (contractInfoToRemove is not null)
            {
                _selectedContracts.Remove(contractInfoToRemove);
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Copies the credentials, service type and company from the fetched provider info into the
    /// payload, whose contract list is the live selection, then posts it. On success it sets
    /// _newContractsAdded and advances to Completed; on failure it alerts and stays on Supply.
    /// </summary>
    private async Task SubmitContracts()
    {
        try
        {
            await DisableButtons();

            _nextBtn.StartIndicator();

            _providerWithSelectedContracts.Username = _providerInfo.Username;
            _providerWithSelectedContracts.Password = _providerInfo.Password;
            _providerWithSelectedContracts.EServiceType = _providerInfo.EServiceType;
            _providerWithSelectedContracts.Company = _providerInfo.Company;

            await Http.Post("ebills/create-contracts", _providerWithSelectedContracts);

            _newContractsAdded = true;

            await IncreaseStep();
        }
        catch (Exception)
        {
            await SW.ShowAlertError(Shared.Resources.LocalResources.sSthWentWrong);
        }
        finally
        {
            _nextBtn.StopIndicator();
            await EnableButtons();
        }
    }

    /// <summary>
    /// Runs the bill-history sync for the selected contracts and reports the outcome in _status.
    /// StateHasChanged is called explicitly because it runs outside a normal event handler.
    /// </summary>
    private async Task CreateContractsBillsHistory()
    {
        var isSyncFailed = false;

        try
        {
            _isSyncInProgress = true;
            _nextBtn.StartIndicator();
            await DisableButtons();

            _status = Shared.Resources.LocalResources.sSyncContractsHistoryWait;
            StateHasChanged();

            await Http.Post("ebills/create-contracts-bills-history", _providerWithSelectedContracts);

            // The tenant's e-bills status is refreshed only after the post returns without an
            // exception.
            TenantState.UpdateEbillsStatus();
        }
        catch (Exception)
        {
            isSyncFailed = true;
        }
        finally
        {
            // Whatever the outcome, buttons unlock and the flag clears; the parent callback fires
            // only on success, before the flag is cleared.
            _nextBtn.StopIndicator();
            await EnableButtons();

            if (isSyncFailed)
            {
                _status = Shared.Resources.LocalResources.sSyncContractsHistoryFailled;
            }
            else
            {
                _status = Shared.Resources.LocalResources.sSyncCompleted;
                await OnSuccessFullContractsCreation.InvokeAsync();
            }

            _isSyncInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// These helpers return completed tasks, so callers can await them alongside real async work.
    /// </summary>
    private Task EnableButtons()
    {
        _nextBtn.Enabled = true;
        _backBtn.Enabled = true;
        return Task.CompletedTask;
    }

    private Task EnableInputs()
    {
        _userInput.Enabled = true;
        _passInput.Enabled = true;
        return Task.CompletedTask;
    }

    private Task DisableInputs()
    {
        _userInput.Enabled = false;
        _passInput.Enabled = false;
        return Task.CompletedTask;
    }

    private Task DisableButtons()
    {
        _nextBtn.Enabled = false;
        _backBtn.Enabled = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears both inputs and puts the password field back to hidden.
    /// </summary>
    private async Task ClearInputs()
    {
        _userInput.SetValue(null);
        _passInput.SetValue(null);

        await _passInput.ResetPasswordVisibility();
    }

    /// <summary>
    /// Only suppresses finalization.
    /// </summary>
    public void Dispose() => GC.SuppressFinalize(this);

    #region Layout

    /// <summary>
    /// Renders the Dialog wrapper. Cancel is routed to CancelForm, so the dialog can refuse to
    /// close, and the hidden event is routed to the reset.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "Classes", new Enum[] { ModalSize.Large, WidthMax.Mw900px });
        builder.AddComponentParameter(3, "Scrollable", true);
        builder.AddComponentParameter(4, "HeaderText", Shared.Resources.LocalResources.sAddSupplier);
        builder.AddComponentParameter(5, "Centered", true);
        builder.AddComponentParameter(6, "DisableBackdrop", true);
        builder.AddComponentParameter(7, "OnCancel", new Func<Task<bool>>(CancelForm));
        builder.AddComponentParameter(8, "OnHidden", EventCallback.Factory.Create(this, ClearDataOnClose));
        builder.AddComponentParameter(9, "Body", (RenderFragment)BuildBody);
        builder.AddComponentParameter(10, "Footer", (RenderFragment)BuildFooter);
        builder.AddComponentReferenceCapture(11, value => _ebillWizardDialog = (Dialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Cascades _currentStep under the name "CurrentStep" around the stepper, so the nav and
    /// content steps can follow the current step.
    /// </summary>
    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<int>>(0);
        builder.AddComponentParameter(1, "Name", "CurrentStep");
        builder.AddComponentParameter(2, "Value", _currentStep);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cascade =>
        {
            cascade.OpenComponent<Metronic.Components.Stepper.Stepper>(0);
            cascade.AddComponentParameter(1, "Classes", new Enum[] { FlexDirection.XlRow });
            cascade.AddComponentParameter(2, "ChildContent", (RenderFragment)(stepper =>
            {
                stepper.OpenComponent<StepperNav>(0);
                stepper.AddComponentParameter(1, "Classes", new Enum[] { Width.W100, JustifyContent.Center, JustifyContent.XlStart, Width.W100, Width.WXl300px });
                stepper.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildNavSteps);
                stepper.CloseComponent();

                stepper.OpenComponent<Metronic.Components.Stepper.StepperContent>(3);
                stepper.AddComponentParameter(4, "Classes", new Enum[] { Padding.PxLg15, Padding.PtLg10, Padding.PxLg15, Padding.PbLg5 });
                stepper.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildContentSteps);
                stepper.CloseComponent();
            }));
            cascade.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// IsFinalStep is passed only when true, so other steps keep that parameter's default.
    /// </summary>
    private static void BuildNavStep(RenderTreeBuilder builder, int stepNumber, string title, string description, bool isFinalStep = false)
    {
        builder.OpenComponent<NavStep>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Margin.Me5 });
        builder.AddComponentParameter(2, "StepNumber", stepNumber);
        builder.AddComponentParameter(3, "StepTitle", title);
        builder.AddComponentParameter(4, "StepDescription", description);
        if (isFinalStep)
            builder.AddComponentParameter(5, "IsFinalStep", true);
        builder.CloseComponent();
    }

    private void BuildNavSteps(RenderTreeBuilder builder)
    {
        BuildNavStep(builder, (int)SupplierStep.Category, Shared.Resources.LocalResources.sCategory, Shared.Resources.LocalResources.sSupplierCategory);
        BuildNavStep(builder, (int)SupplierStep.Supplier, Shared.Resources.LocalResources.sSupplier, Shared.Resources.LocalResources.sSupplierChoice);
        BuildNavStep(builder, (int)SupplierStep.Authentication, Shared.Resources.LocalResources.sAuthentication, Shared.Resources.LocalResources.sSupplierCredentials);
        BuildNavStep(builder, (int)SupplierStep.Supply, Shared.Resources.LocalResources.sSupply, Shared.Resources.LocalResources.sSupplyOfChoice);
        BuildNavStep(builder, (int)SupplierStep.Completed, Shared.Resources.LocalResources.sCompleted, Shared.Resources.LocalResources.sSyncContracts, true);
    }

    /// <summary>
    /// One ContentStep per wizard step, each numbered from SupplierStep and given its body builder.
    /// </summary>
    private void BuildContentSteps(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContentStep>(0);
        builder.AddComponentParameter(1, "StepNumber", (int)SupplierStep.Category);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildCategoryStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(3);
        builder.AddComponentParameter(4, "StepNumber", (int)SupplierStep.Supplier);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildSupplierStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(6);
        builder.AddComponentParameter(7, "StepNumber", (int)SupplierStep.Authentication);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildAuthenticationStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(9);
        builder.AddComponentParameter(10, "StepNumber", (int)SupplierStep.Supply);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildSupplyStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(12);
        builder.AddComponentParameter(13, "StepNumber", (int)SupplierStep.Completed);
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)BuildCompletedStep);
        builder.CloseComponent();
    }

    /// <summary>
    /// One card per category; each card gets the whole catalogue and reports the picked category
    /// name to CreateSupplierLists.
    /// </summary>
    private void BuildCategoryStep(RenderTreeBuilder builder)
    {
        foreach (var type in _supplierTypes)
        {
            builder.OpenComponent<SupplierTypesStepContent>(0);
            builder.AddComponentParameter(1, "Title", type.GetDisplayName());
            builder.AddComponentParameter(2, "GroupName", "categories");
            builder.AddComponentParameter(3, "Companies", _suppliersList);
            builder.AddComponentParameter(4, "Type", type);
            builder.AddComponentParameter(5, "OnCategorySelected", EventCallback.Factory.Create<string>(this, CreateSupplierLists));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// One card per company of the chosen category. IsSupplierActive comes from the first catalogue
    /// entry for that company, or false if there is none. Including the category in GroupName keeps
    /// radio groups from different categories separate.
    /// </summary>
    private void BuildSupplierStep(RenderTreeBuilder builder)
    {
        foreach (var item in _supplierCompanies)
        {
            builder.OpenComponent<SupplierCompaniesStepContent>(0);
            builder.AddComponentParameter(1, "Title", item.GetDisplayName());
            builder.AddComponentParameter(2, "GroupName", $"{_supplierType}-companies");
            builder.AddComponentParameter(3, "Company", item);
            builder.AddComponentParameter(4, "IsSupplierActive", _suppliersList.Where(x => x.Company.Equals(item)).FirstOrDefault()?.IsActive ?? false);
            builder.AddComponentParameter(5, "OnCompanySelected", EventCallback.Factory.Create<string>(this, FindSupplierUrl));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Username and password inputs bound through the validating properties, each followed by its
    /// validation message, plus a hint row with the supplier link.
    /// </summary>
    private void BuildAuthenticationStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Margin.Mb7, FormValidation.FvRow });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<InputEdit>(0);
            row.AddComponentParameter(1, "BindValueOnInput", true);
            row.AddComponentParameter(2, "Label", Shared.Resources.LocalResources.sUsername);
            row.AddComponentParameter(3, "Autocomplete", false);
            row.AddComponentParameter(4, "Name", nameof(Username));
            row.AddComponentParameter(5, "Required", true);
            row.AddComponentParameter(6, "Floating", true);
            row.AddComponentParameter(7, "Placeholder", Shared.Resources.LocalResources.sUsername);
            row.AddComponentParameter(8, "Value", Username);
            // Each keystroke goes through the Username setter, so its required error updates while
            // typing because BindValueOnInput is set.
            row.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Username = value));
            row.AddComponentReferenceCapture(10, value => _userInput = (InputEdit)value);
            row.CloseComponent();

            row.OpenComponent<CustomValidationMessage>(11);
            row.AddComponentParameter(12, "For", nameof(Username));
            row.AddComponentParameter(13, "ValidationErrors", _formValidationErrors);
            row.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(3);
        builder.AddComponentParameter(4, "Classes", new Enum[] { Margin.Mb7, FormValidation.FvRow });
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<InputEdit>(0);
            row.AddComponentParameter(1, "BindValueOnInput", true);
            row.AddComponentParameter(2, "Label", Shared.Resources.LocalResources.sPassword);
            row.AddComponentParameter(3, "Autocomplete", false);
            row.AddComponentParameter(4, "Name", nameof(Password));
            row.AddComponentParameter(5, "Required", true);
            row.AddComponentParameter(6, "ControlType", FormControlType.Password);
            row.AddComponentParameter(7, "EnablePasswordIcon", true);
            row.AddComponentParameter(8, "Placeholder", Shared.Resources.LocalResources.sPassword);
            row.AddComponentParameter(9, "Value", Password);
            row.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Password = value));
            row.AddComponentReferenceCapture(11, value => _passInput = (InputEdit)value);
            row.CloseComponent();

            row.OpenComponent<CustomValidationMessage>(12);
            row.AddComponentParameter(13, "For", nameof(Password));
            row.AddComponentParameter(14, "ValidationErrors", _formValidationErrors);
            row.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(6);
        builder.AddComponentParameter(7, "Classes", new Enum[] { Margin.Mb7, FormValidation.FvRow });
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<Span>(0);
            row.AddComponentParameter(1, "Classes", new Enum[] { FontSize.Fs7, TextColor.Muted });
            row.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildSupplierHint);
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Eyath gets its own hint text. The other companies get a two-line hint whose sequence numbers
    /// (10 and up) do not overlap the Eyath branch's (0 to 5), so the two layouts stay distinct
    /// when the diff runs.
    /// </summary>
    private void BuildSupplierHint(RenderTreeBuilder builder)
    {
        if (_company.Equals(SupplierCompany.Eyath))
        {
            builder.OpenComponent<Span>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(span => span.AddContent(0, Shared.Resources.LocalResources.sEBillsWizardEyath1)));
            builder.CloseComponent();

            BuildSupplierLink(builder, 2, Shared.Resources.LocalResources.sEBillsWizardEyath2);
            return;
        }

        builder.AddContent(10, Shared.Resources.LocalResources.sEBillsWizard1);
        builder.AddMarkupContent(11, "<br>");
        builder.AddContent(12, Shared.Resources.LocalResources.sEBillsWizard2);
        builder.AddContent(13, " ");
        BuildSupplierLink(builder, 14, Shared.Resources.LocalResources.sEBillsWizard3);
    }

    /// <summary>
    /// Link to _supplierUrl that opens in a new tab; it uses four sequence numbers starting at the
    /// one given.
    /// </summary>
    private void BuildSupplierLink(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<UrlLink>(sequence);
        builder.AddComponentParameter(sequence + 1, "Target", (Target?)Target.Blank);
        builder.AddComponentParameter(sequence + 2, "HRef", _supplierUrl);
        builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(link =>
        {
            link.OpenComponent<U>(0);
            link.AddComponentParameter(1, "ChildContent", (RenderFragment)(underline => underline.AddContent(0, text)));
            link.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// OrderBy on the negated flag puts contracts already in the database first, because false
    /// sorts before true, and keeps the server order within each group.
    /// </summary>
    private void BuildSupplyStep(RenderTreeBuilder builder)
    {
        foreach (var item in _providerInfo.ContractListInfo.OrderBy(x => !x.ExistsInDatabase))
        {
            builder.OpenComponent<Div>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { FormValidation.FvRow });
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<Div>(0);
                outer.AddComponentParameter(1, "Classes", new Enum[] { FormValidation.FvRow });
                outer.AddComponentParameter(2, "ExtraClasses", "fv-plugins-icon-container fv-plugins-bootstrap5-row-valid");
                outer.AddComponentParameter(3, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<Label>(0);
                    inner.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexAlign.Stack, Margin.Mb2, Cursor.Pointer });
                    inner.AddComponentParameter(2, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<Span>(0);
                        label.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, AlignItems.Center, Margin.Me2 });
                        label.AddComponentParameter(2, "ChildContent", (RenderFragment)(info => BuildContractInfo(info, item)));
                        label.CloseComponent();

                        label.OpenComponent<Span>(3);
                        label.AddComponentParameter(4, "Classes", new Enum[] { FormControlStyle.FormCheck, FormControlStyle.FormCheckSolid });
                        label.AddComponentParameter(5, "ExtraClasses", "form-check-custom");
                        label.AddComponentParameter(6, "ChildContent", (RenderFragment)(check => BuildContractCheckbox(check, item)));
                        label.CloseComponent();
                    }));
                    inner.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shows the category and supply number, muted with an info tooltip when the contract already
    /// exists. The second line depends on the category: address and client for Electricity and
    /// Water; mobile (or address if the mobile is empty) and client for Telephony; nothing for
    /// others.
    /// </summary>
    private void BuildContractInfo(RenderTreeBuilder builder, ContractInfoDto item)
    {
        builder.OpenComponent<Span>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexDirection.Column });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<Span>(0);
            column.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, AlignItems.Center, Margin.Me2 });
            column.AddComponentParameter(2, "ChildContent", (RenderFragment)(line =>
            {
                line.OpenComponent<Span>(0);
                line.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexDirection.Row });
                line.AddComponentParameter(2, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Span>(0);
                    row.AddComponentParameter(1, "Classes", new Enum[] { FontWeight.Bold, FontSize.Fs6 });
                    row.AddComponentParameter(2, "ChildContent", (RenderFragment)(title =>
                    {
                        title.OpenComponent<Span>(0);
                        title.AddComponentParameter(1, "ExtraClasses", item.ExistsInDatabase ? "text-muted" : "");
                        title.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, $"{item.Category.GetDisplayName()} - {Shared.Resources.LocalResources.sSupplyNumber} {item.SupplyNumber}")));
                        title.CloseComponent();

                        title.OpenComponent<TooltipInfo>(3);
                        title.AddComponentParameter(4, "Classes", new Enum[] { Margin.Ms2, Cursor.Pointer });
                        title.AddComponentParameter(5, "TooltipKind", TooltipKind.Info);
                        title.AddComponentParameter(6, "TooltipIconFontSize", FontSize.Fs5);
                        title.AddComponentParameter(7, "Visible", item.ExistsInDatabase);
                        title.AddComponentParameter(8, "Tooltip", _tooltipInfo);
                        title.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                line.CloseComponent();
            }));
            column.CloseComponent();

            if (_supplierType.Equals(SupplierType.Electricity) || _supplierType.Equals(SupplierType.Water))
            {
                column.OpenComponent<Span>(3);
                column.AddComponentParameter(4, "Classes", new Enum[] { FontSize.Fs7, TextColor.Muted });
                column.AddComponentParameter(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, item.Address + " - " + item.ClientName)));
                column.CloseComponent();
                return;
            }

            if (_supplierType.Equals(SupplierType.Telephony))
            {
                column.OpenComponent<Span>(6);
                column.AddComponentParameter(7, "Classes", new Enum[] { FontSize.Fs7, TextColor.Muted });
                column.AddComponentParameter(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, (!string.IsNullOrEmpty(item.Mobile) ? item.Mobile : item.Address) + " - " + item.ClientName)));
                column.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Existing contracts render as a disabled, always-ticked checkbox with no handler. New ones
    /// are ticked when a selected contract has the same supply number, and they report changes to
    /// OnSelectedContract.
    /// </summary>
    private void BuildContractCheckbox(RenderTreeBuilder builder, ContractInfoDto item)
    {
        if (item.ExistsInDatabase)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "disabled");
            builder.AddAttribute(2, "class", "form-check-input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "checked", "checked");
            builder.AddAttribute(5, "value", item.SupplyNumber);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-check-input");
        builder.AddAttribute(8, "type", "checkbox");
        builder.AddAttribute(9, "checked", _selectedContracts.Any(x => x.SupplyNumber == item.SupplyNumber));
        builder.AddAttribute(10, "value", item.SupplyNumber);
        builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnSelectedContract(e, item.SupplyNumber)));
        builder.CloseElement();
    }

    /// <summary>
    /// Heading plus the sync status text, which CreateContractsBillsHistory updates.
    /// </summary>
    private void BuildCompletedStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Span>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexDirection.Column });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<Span>(0);
            column.AddComponentParameter(1, "Classes", new Enum[] { FontWeight.Bold, FontSize.Fs5 });
            column.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, Shared.Resources.LocalResources.sRetrieveAccounts)));
            column.CloseComponent();

            column.OpenComponent<Label>(3);
            column.AddComponentParameter(4, "Classes", new Enum[] { FontSize.Fs6, TextColor.Muted, Margin.Mt3, FormControlStyle.FormLabel });
            column.AddComponentParameter(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, _status)));
            column.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexAlign.Stack });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(footer =>
        {
            footer.OpenComponent<Div>(0);
            footer.AddComponentParameter(1, "Classes", new Enum[] { Margin.Me5 });
            footer.AddComponentParameter(2, "ChildContent", (RenderFragment)(back =>
            {
                back.OpenComponent<Button>(0);
                back.AddComponentParameter(1, "Classes", new Enum[] { WidthMin.MinW150px, FontSize.Fs5 });
                back.AddComponentParameter(2, "Color", (ButtonColor?)ButtonColor.Light);
                // Back is shown only on the Supplier and Authentication steps.
                back.AddComponentParameter(3, "Visible", _currentStep > (int)SupplierStep.Category && _currentStep < (int)SupplierStep.Supply);
                back.AddComponentParameter(4, "Text", Shared.Resources.LocalResources.sPreviousButton);
                back.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<Button>(this, DecreaseStep));
                back.AddComponentReferenceCapture(6, value => _backBtn = (Button)value);
                back.CloseComponent();
            }));
            footer.CloseComponent();

            footer.OpenComponent<Div>(3);
            footer.AddComponentParameter(4, "ChildContent", (RenderFragment)(next =>
            {
                next.OpenComponent<Button>(0);
                next.AddComponentParameter(1, "Classes", new Enum[] { WidthMin.MinW150px, FontSize.Fs5 });
                next.AddComponentParameter(2, "Color", (ButtonColor?)ButtonColor.Primary);
                // The primary button's text follows _nextButtonText, and every click goes to
                // OnButtonClickFunctionality.
                next.AddComponentParameter(3, "Text", _nextButtonText);
                next.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<Button>(this, OnButtonClickFunctionality));
                next.AddComponentReferenceCapture(5, value => _nextBtn = (Button)value);
                next.CloseComponent();
            }));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion
}
