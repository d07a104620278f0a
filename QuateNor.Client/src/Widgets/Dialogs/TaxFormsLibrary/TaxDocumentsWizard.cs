/*
 * Runs a four-step modal wizard that selects tax documents and emails them. Step 1 chooses between
 * the grid's current filters ("filter") and a new selection ("mass"); step 2 takes years and
 * document types; step 3 takes recipients and a subject; step 4 shows the send status. The next
 * button goes through OnButtonClickFunctionality, which queries the server for matches, posts the
 * send request or advances via IncreaseStep, and the back button goes through DecreaseStep. The
 * send result arrives later through the TenantState event handled by SendEmailEvent, and
 * ClearDataOnClose resets all state when the dialog is hidden.
 */
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Localization;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Components.Stepper;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.TaxDocuments;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Dialogs.TaxFormsLibrary;

public partial class TaxDocumentsWizard : ApplicationComponent, IDisposable
{
    /// <summary>
    /// Wizard position, 1 to 4, read by IncreaseStep, DecreaseStep, OnButtonClickFunctionality and
    /// CancelForm, and cascaded to the stepper as "CurrentStep" in RenderBody.
    /// </summary>
    private int _currentStep = 1;
    /// <summary>
    /// Filled by the component reference captures in RenderFooter, so they stay null until the
    /// footer has rendered once; DisableButtonsAndInputs and EnableButtonsAndInputs dereference
    /// them.
    /// </summary>
    private Button _backBtn;
    private Button _nextBtn;
    /// <summary>
    /// Captured in BuildRenderTree; Show and OnButtonClickFunctionality open and hide the dialog
    /// through it.
    /// </summary>
    private Dialog _taxDocsWizardDialog;
    /// <summary>
    /// Label of the footer's primary button: IncreaseStep changes it to Send at step 3 and Close at
    /// step 4, and DecreaseStep and ClearDataOnClose put the earlier labels back.
    /// </summary>
    private string _nextButtonText = LocalResources.sNextButton;
    /// <summary>
    /// Text shown on the completed step; SendEmailEvent replaces it with the server's error text or
    /// a success message.
    /// </summary>
    private string _status = LocalResources.sPlsWaitSendingDocsToRecipients;
    /// <summary>
    /// Document types loaded from "tfl/doc-type-filter" in GetDocumentsFilterValues and used as the
    /// documents Select2 data source.
    /// </summary>
    private Dictionary<int, string> _documents = [];

    /// <summary>
    /// Keys and values are the current year and the four before it, newest first. For a current
    /// year Y the keys are Y, Y-1, Y-2, Y-3, Y-4, each mapped to its own string. The range is
    /// computed once, when the component is constructed.
    /// </summary>
    private readonly Dictionary<int, string> _rangeOfYears = Enumerable.Range(DateTime.Now.Year - 4, 5)
                                                        .OrderByDescending(x => x)
                                                        .ToDictionary(keySelector: x => x, elementSelector: x => x.ToString());
    private InputEdit _emailSubject;
    private InputTag _emailRecipients;
    /// <summary>
    /// Field name to error messages. The keys used are "Recipients", "Subject", "Years" and
    /// "Documents", matching the field names passed to RenderValidationMessage. SendEmail refuses
    /// to post while any entry is present.
    /// </summary>
    private Dictionary<string, string[]> _formValidationErrors = [];
    private Dictionary<int, string> _selectedYears = new();
    private Dictionary<int, string> _selectedDocuments = new();
    private Select2<KeyValuePair<int, string>> _select2Documents = new();
    private Select2<KeyValuePair<int, string>> _select2Years = new();
    /// <summary>
    /// Holds the recipients and subject typed on step 3; the Recipients and Subject properties read
    /// and write through it.
    /// </summary>
    private TaxDocsWizardValidationDto _modelToSubmit = new();
    private bool _isSelect2Disabled;
    /// <summary>
    /// Request body built up across steps: selections or grid filters in GetSelectedDocuments, then
    /// email fields in SendEmail.
    /// </summary>
    private TaxDocsSelectionDto _selectedTaxdocs = new();
    private bool _hasEmailError;
    /// <summary>
    /// Set by DisableButtonsAndInputs and cleared by EnableButtonsAndInputs. While true, CancelForm
    /// refuses to close and the step-4 button does nothing.
    /// </summary>
    private bool _sendingEmailsInProgress;
    /// <summary>
    /// Count of matching documents reported by the server, or 1 when Show opens directly on step 3;
    /// RenderRecipientsStep turns it into the summary line.
    /// </summary>
    private int? _docsRetrievedCount;
    /// <summary>
    /// Either "mass" or "filter", matching the two radio values in RenderFilterStep; it decides
    /// which endpoint GetSelectedDocuments calls and whether step 2 is skipped.
    /// </summary>
    private string _selectedRadio;
    /// <summary>
    /// HasFilters reports false unless this is set, so Show sets it before asking about filters.
    /// </summary>
    private bool _isOpen;

    public DataTablePostDto? DataTableDto { get; set; }
    public Guid? DocumentId { get; set; }
    private bool IsBackButtonvisible { get; set; }
    private string NextButtonIndicatorText { get; set; }
    private bool IsTagifyDisabled { get; set; }

    /// <summary>
    /// Bound to the recipients tag input. Every assignment re-runs the required check, so a null or
    /// empty array adds the "Recipients" error once and any non-empty array removes it.
    /// </summary>
    private string[] Recipients
    {
        get => _modelToSubmit.Recipients;
        set
        {
            _modelToSubmit.Recipients = value;
            // Dictionary.Add throws on a duplicate key, hence the ContainsKey guard when the field
            // is set empty repeatedly.
            if (_modelToSubmit.Recipients is null || !_modelToSubmit.Recipients.Any())
            {
                if (!_formValidationErrors.ContainsKey(nameof(Recipients)))
                {
                    _formValidationErrors.Add(nameof(Recipients), new string[1] { LocalResources.sIsRequired });
                }
            }
            else
            {
                _formValidationErrors.Remove(nameof(Recipients));
            }
        }
    }

    /// <summary>
    /// Bound to the subject input with the same required rule as Recipients: null or "" adds the
    /// "Subject" error, and any other value removes it.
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
                    _formValidationErrors.Add(nameof(Subject), new string[1] { LocalResources.sIsRequired });
                }
            }
            else
            {
                _formValidationErrors.Remove(nameof(Subject));
            }
        }
    }

    /// <summary>
    /// Blazor runs OnInitialized before this, so the event subscription already exists when the
    /// document types are fetched.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await GetDocumentsFilterValues().ConfigureAwait(true);
    }

    /// <summary>
    /// Loads the document-type list once per component instance. A null response keeps the current
    /// dictionary, which starts empty; a failed request only shows a generic error alert, so the
    /// documents dropdown stays empty.
    /// </summary>
    private async Task GetDocumentsFilterValues()
    {
        try
        {
            var result = await Http.GetModel<Dictionary<int, string>>("tfl/doc-type-filter").ConfigureAwait(true);

            if (result is not null)
            {
                _documents = result;
            }
        }
        catch (Exception ex)
        {
            await Alert.ShowAlertError(LocalResources.sSthWentWrong);
        }
    }

    /// <summary>
    /// Subscribes to the send-completion event; Dispose removes the same handler, so every instance
    /// that initializes must be disposed to drop the subscription.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        TenantState.SendTaxDocumentsEmailCompletedEventAsync += SendEmailEvent;
    }

    /// <summary>
    /// Chooses the starting state before showing the dialog. A selected document jumps straight to
    /// step 3 with a count of 1 and the Send label. Active grid filters pick "filter", and with
    /// neither the wizard starts in "mass" mode on step 1.
    /// </summary>
    public async Task Show()
    {
        _isOpen = true;
        // A new dictionary per opening, so errors from a previous session don't show.
        _formValidationErrors = new();

        var hasSelectedDocument = HasSelectedDocument();

        if (hasSelectedDocument)
        {
            _selectedRadio = "filter";
            _docsRetrievedCount = 1;
            _currentStep = 3;
            _nextButtonText = LocalResources.sSend;
        }

        var hasFilters = HasFilters();

        if (hasFilters)
        {
            _selectedRadio = "filter";
        }

        if (!hasFilters && !hasSelectedDocument)
        {
            _selectedRadio = "mass";
        }

        await _taxDocsWizardDialog.Show();
    }

    /// <summary>
    /// True when any of the period, year, category or kind column searches, or the grid's global
    /// search, has a non-empty value. A null DataTableDto, a missing column or a closed wizard
    /// yields false.
    /// </summary>
    private bool HasFilters()
    {
        if (!_isOpen)
        {
            return false;
        }

        var filterPeriod = DataTableDto?.Columns?.FirstOrDefault(c => c.Data == "period");
        var filterYear = DataTableDto?.Columns?.FirstOrDefault(c => c.Data == "year");
        var filterCategory = DataTableDto?.Columns?.FirstOrDefault(c => c.Data == "category");
        var filterKind = DataTableDto?.Columns?.FirstOrDefault(c => c.Data == "kind");

        if (!string.IsNullOrEmpty(filterPeriod?.Search?.Value)
            || !string.IsNullOrEmpty(filterYear?.Search?.Value)
            || !string.IsNullOrEmpty(filterCategory?.Search?.Value)
            || !string.IsNullOrEmpty(DataTableDto?.Search?.Value)
            || !string.IsNullOrEmpty(filterKind?.Search?.Value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handler for the TenantState completion event. A non-empty result is treated as an error
    /// message shown in red with the back button available, and an empty or null result means
    /// success and hides the back button.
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

        // Clears _sendingEmailsInProgress, which allows closing the dialog and using the Close
        // button again.
        await EnableButtonsAndInputs();

        // The event may be raised outside the component's render context, so the re-render is
        // marshalled through InvokeAsync.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Result of the dialog's OnCancel. It returns true straight away on the finished step, false
    /// while a send or lookup is running, and otherwise asks for confirmation only when documents,
    /// years or recipients were entered.
    /// </summary>
    private async Task<bool> CancelForm()
    {
        if (_currentStep == 4 && !_sendingEmailsInProgress)
        {
            return true;
        }

        if (_sendingEmailsInProgress)
        {
            return false;
        }

        // A dismissed confirmation returns false. Confirming, or having entered nothing, falls
        // through to true.
        if ((_selectedDocuments?.Any() == true
            || _selectedYears?.Any() == true
            || Recipients?.Any() == true) && (await Alert.ShowConfirmation(LocalResources.sSaveQuestion, null, true, true, true, GlobalResources.sOk, GlobalResources.sCancel)).IsDismissed)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Dispatches the primary button by step. Step 1 in filter mode queries the grid-filtered
    /// documents. Step 2 re-reads both dropdowns and queries only when both have items. Step 3
    /// sends. Step 4 hides the dialog unless sending is still running. Only step 1 in mass mode and
    /// step 4 reach IncreaseStep directly.
    /// </summary>
    private async Task OnButtonClickFunctionality()
    {
        if (_currentStep == 1 && _selectedRadio == "filter")
        {
            await GetSelectedDocuments();

            return;
        }

        if (_currentStep == 2)
        {
            // The Select2 change handlers read the component's selected items themselves, so
            // calling them here refreshes the selections and the "Years" and "Documents" errors
            // even if the user never touched a dropdown.
            await OnYearsChange(_selectedYears.ToArray());

            await OnDocumentsChange(_selectedDocuments.ToArray());

            // After the two calls above both dictionaries are non-null, so this amounts to both
            // having at least one item; otherwise the step stays put and the validation messages
            // show.
            if (_selectedDocuments?.Any() != false && _selectedYears?.Any() != false)
            {
                await GetSelectedDocuments();

                return;
            }

            return;
        }

        if (_currentStep == 3)
        {
            await SendEmail();

            return;
        }

        if (_currentStep == 4 && !_sendingEmailsInProgress)
        {
            await _taxDocsWizardDialog.Hide();
        }

        if (_currentStep == 4 && _sendingEmailsInProgress)
        {
            return;
        }

        await IncreaseStep();
    }

    /// <summary>
    /// Posts the send request and moves to step 4, where the status waits for SendEmailEvent.
    /// </summary>
    private async Task SendEmail()
    {
        try
        {
            // Self-assignment runs the property setters so that untouched fields still receive
            // their required errors before the check below.
            Subject = _modelToSubmit.Subject;
            Recipients = _modelToSubmit.Recipients;

            if (_formValidationErrors?.Any() == true)
            {
                return;
            }

            _selectedTaxdocs.EmailSubject = Subject;
            _selectedTaxdocs.EmailRecipients = Recipients;
            // Tells the server whether to use the grid filters, a single document, or the selected
            // years and documents carried in the same DTO.
            _selectedTaxdocs.HasGridFilters = _selectedRadio == "filter";
            _selectedTaxdocs.HasSpecificDocument = DocumentId is not null;
            _selectedTaxdocs.SelectedDocumentId = DocumentId;

            // Leaves _sendingEmailsInProgress true after a successful post; it stays true until
            // SendEmailEvent re-enables the inputs, which blocks cancelling in the meantime.
            await DisableButtonsAndInputs();

            await Http.PostModel("tfl/SendEmail", _selectedTaxdocs);

            await IncreaseStep();
        }
        catch (Exception ex)
        {
            await Alert.ShowAlertError(LocalResources.sSthWentWrong);
            await EnableButtonsAndInputs();

            Console.WriteLine(ex.Message);
        }
    }
    
    /// <summary>
    /// Asks the server how many documents match, using the grid's DataTableDto in filter mode or
    /// the selected years and document types otherwise. A count above zero is stored and the wizard
    /// advances; zero or a null result shows the not-found alert and stays on the current step.
    /// </summary>
    private async Task GetSelectedDocuments()
    {
        try
        {
            await DisableButtonsAndInputs();

            DatatableBaseResult result = null;

            // check if radio filter is selected and fill out post model based on that
            if (_selectedRadio == "filter")
            {
                // The grid filters are also kept on _selectedTaxdocs, so they go out again with
                // the later send request.
                _selectedTaxdocs.DataTablePostDto = DataTableDto;

                result = await Http.PostModel<DatatableBaseResult, DataTablePostDto>("tfl/TaxDocsGridFiltered", _selectedTaxdocs.DataTablePostDto);
            }
            else // fill out post model for multiselect list
            {
                _selectedTaxdocs.SelectedDocuments = _selectedDocuments;
                _selectedTaxdocs.SelectedYears = _selectedYears;

                result = await Http.PostModel<DatatableBaseResult, TaxDocsSelectionDto>("tfl/TaxDocsWizardFiltered", _selectedTaxdocs);
            }

            if (result is not null && result.RecordsFiltered > 0)
            {
                // From step 1 in filter mode IncreaseStep lands on step 3; from step 2 it lands on
                // step 3 too.
                _docsRetrievedCount = result.RecordsFiltered;

                await IncreaseStep();

                return;
            }

            await Alert.ShowAlertError(LocalResources.sDocumentsNotFound);
        }
        catch (Exception ex)
        {
            await Alert.ShowAlertError(LocalResources.sSthWentWrong);
        }
        finally
        {
            // Runs on success, on failure and on the early return, so the buttons are never left
            // disabled after a lookup.
            await EnableButtonsAndInputs();
        }
    }

    /// <summary>
    /// The passed array is not used; the selection is read back from the Select2 reference and
    /// copied into a new dictionary, replacing the previous one. An empty selection adds the
    /// "Years" error once, and any selection removes it.
    /// </summary>
    private async Task OnYearsChange(KeyValuePair<int, string>[] value)
    {
        var selectedItems = await _select2Years.GetSelectedItems();

        _selectedYears = new(selectedItems);

        if (_selectedYears?.Any() == false)
        {
            if (!_formValidationErrors.ContainsKey("Years"))
            {
                _formValidationErrors.Add("Years", new string[1] { LocalResources.sIsRequired });
            }
        }
        else
        {
            _formValidationErrors.Remove("Years");
        }
    }

    /// <summary>
    /// Same pattern as OnYearsChange, for document types and the "Documents" error key.
    /// </summary>
    private async Task OnDocumentsChange(KeyValuePair<int, string>[] value)
    {
        var selectedItems = await _select2Documents.GetSelectedItems();

        _selectedDocuments = new(selectedItems);

        if (_selectedDocuments?.Any() == false)
        {
            if (!_formValidationErrors.ContainsKey("Documents"))
            {
                _formValidationErrors.Add("Documents", new string[1] { LocalResources.sIsRequired });
            }
        }
        else
        {
            _formValidationErrors.Remove("Documents");
        }
    }


    /// <summary>
    /// Wired to the dialog's OnHidden, so every close, including the Close button on step 4,
    /// returns the wizard to step 1 with empty inputs and a default status.
    /// </summary>
    private async Task ClearDataOnClose()
    {
        _isOpen = false;

        _currentStep = 1;
        _nextButtonText = LocalResources.sNextButton;

        IsBackButtonvisible = false;

        _sendingEmailsInProgress = false;
        
        // The Recipients setter adds a "Recipients" error for the empty array; the Clear near the
        // end of this method removes it, so that call must stay after this line.
        Recipients = [];
        await _emailRecipients.ClearTags();
        // Replaced after Recipients is cleared, so the later Recipients and Subject reads use a
        // fresh model.
        _modelToSubmit = new();
        // Puts the default subject text back into the input control.
        _emailSubject.SetValue(LocalResources.sSendTaxDocs);

        _selectedDocuments.Clear();
        _selectedYears.Clear();
        // Clears the Select2 controls as well as the dictionaries, since OnYearsChange and
        // OnDocumentsChange read back from the controls.
        await _select2Years.ClearSelectedItems();
        await _select2Documents.ClearSelectedItems();

        _docsRetrievedCount = 0;
        _status = LocalResources.sPlsWaitSendingDocsToRecipients;

        _hasEmailError = false;

        _selectedTaxdocs = new();
        _sendingEmailsInProgress = false;
        _formValidationErrors.Clear();
        // Clears the single-document target, so the next Show starts in filter or mass mode unless
        // a new DocumentId is assigned.
        DocumentId = null;
    }

    /// <summary>
    /// Puts the next button into its busy state, labelled Send on step 3 and Next otherwise, and
    /// locks every input and both buttons. _sendingEmailsInProgress marks the busy period for
    /// CancelForm and the step-4 button.
    /// </summary>
    private Task DisableButtonsAndInputs()
    {
        if (_currentStep == 3)
        {
            NextButtonIndicatorText = LocalResources.sSend;
        }
        else
        {
            NextButtonIndicatorText = LocalResources.sNextButton;
        }
        
        // _nextBtn and _backBtn come from component references, so this needs the footer to have
        // rendered.
        _nextBtn.StartIndicator();
        IsTagifyDisabled = true;
        _emailSubject.Enabled = false;
        _isSelect2Disabled = true;
        _nextBtn.Enabled = false;
        _backBtn.Enabled = false;
        _sendingEmailsInProgress = true;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Reverses DisableButtonsAndInputs. It is called from GetSelectedDocuments' finally block,
    /// from the SendEmail error path and from SendEmailEvent.
    /// </summary>
    private Task EnableButtonsAndInputs()
    {
        _nextBtn.StopIndicator();
        IsTagifyDisabled = false;
        _emailSubject.Enabled = true;
        _nextBtn.Enabled = true;
        _backBtn.Enabled = true;
        _isSelect2Disabled = false;
        _sendingEmailsInProgress = false;
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// Moves forward one step and shows the back button. Filter mode skips step 2, so from step 1
    /// the result is 3; for example, step 1 in "filter" becomes 2 and is then set to 3 with the
    /// Send label. Reaching 4 switches the label to Close.
    /// </summary>
    private Task IncreaseStep()
    {
        _currentStep += 1;
        IsBackButtonvisible = true;

        if (_currentStep == 2 && _selectedRadio == "filter")
        {
            _currentStep = 3;
        }

        if (_currentStep == 3)
        {
            _nextButtonText = LocalResources.sSend;
        }

        if (_currentStep == 4)
        {
            _nextButtonText = LocalResources.sClose;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Moves back one step and clears all validation errors. Filter mode on step 3 goes straight to
    /// 1 with the back button hidden. Leaving step 4 resets the status and error flag and restores
    /// the Send label. Leaving step 2 hides the back button, and step 1 stays where it is.
    /// </summary>
    private Task DecreaseStep()
    {
        _formValidationErrors.Clear();

        if (_currentStep == 3)
        {
            _nextButtonText = LocalResources.sNextButton;
        }

        if (_selectedRadio == "filter" && _currentStep == 3)
        {
            IsBackButtonvisible = false;

            _currentStep = 1;

            // exit function
            return Task.CompletedTask;
        }

        // With a single selected document the wizard opened on step 3, so going back from 4 to 3
        // hides the back button, as there is nothing earlier to return to.
        if (HasSelectedDocument() && _currentStep == 4)
        {
            IsBackButtonvisible = false;
        }

        if (_currentStep == 4)
        {
            _status = LocalResources.sPlsWaitSendingDocsToRecipients;
            _nextButtonText = LocalResources.sSend;
            _hasEmailError = false;
        }

        if (_currentStep == 2)
        {
            IsBackButtonvisible = false;
        }

        if (_currentStep == 1)
        {
            IsBackButtonvisible = false;

            // exit function
            return Task.CompletedTask;
        }

        // For example, step 3 in mass mode becomes 2 with the Next label, and step 4 becomes 3.
        _currentStep -= 1;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Removes the handler added in OnInitialized so the shared TenantState event no longer holds
    /// this component.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
        TenantState.SendTaxDocumentsEmailCompletedEventAsync -= SendEmailEvent;
    }

    /// <summary>
    /// Renders the wizard as a Dialog: OnCancel is answered by CancelForm, OnHidden resets state
    /// through ClearDataOnClose, and the body and footer come from the fragments below. The
    /// sequence numbers are fixed constants, which Blazor uses to match render output between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddComponentParameter(1, "Id", "tax-docs-wizard");
        builder.AddComponentParameter(2, "Classes", new Enum[] { ModalSize.Large, WidthMax.Mw900px });
        builder.AddComponentParameter(3, "Scrollable", true);
        builder.AddComponentParameter(4, "HeaderText", LocalResources.sSendTaxDocs);
        builder.AddComponentParameter(5, "Centered", true);
        builder.AddComponentParameter(6, "DisableBackdrop", true);
        builder.AddComponentParameter(7, "OnCancel", new Func<Task<bool>>(CancelForm));
        builder.AddComponentParameter(8, "OnHidden", EventCallback.Factory.Create(this, ClearDataOnClose));
        builder.AddAttribute(9, "Body", (RenderFragment)RenderBody);
        builder.AddAttribute(10, "Footer", (RenderFragment)RenderFooter);
        builder.AddComponentReferenceCapture(11, value => _taxDocsWizardDialog = (Dialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the stepper in a CascadingValue named "CurrentStep", so descendants that ask for that
    /// named value receive _currentStep on every render.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<int>>(0);
        builder.AddComponentParameter(1, "Name", "CurrentStep");
        builder.AddComponentParameter(2, "Value", _currentStep);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(stepper =>
        {
            stepper.OpenComponent<Stepper>(0);
            stepper.AddComponentParameter(1, "Classes", new Enum[] { FlexDirection.Column });
            stepper.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<StepperNav>(0);
                content.AddComponentParameter(1, "Classes", new Enum[] { Width.W100, JustifyContent.Center, JustifyContent.XlStart, Width.W100, Width.Xl300px });
                content.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderStepperNav);
                content.CloseComponent();

                content.OpenComponent<Metronic.Components.Stepper.StepperContent>(3);
                content.AddComponentParameter(4, "Classes", new Enum[] { Padding.PxLg10, Padding.PyLg5 });
                content.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderStepperContent);
                content.CloseComponent();
            }));
            stepper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Four navigation entries numbered 1 to 4 to match the step values; only the last is marked as
    /// the final step.
    /// </summary>
    private void RenderStepperNav(RenderTreeBuilder builder)
    {
        builder.OpenComponent<NavStep>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Margin.Me3 });
        builder.AddComponentParameter(2, "StepNumber", 1);
        builder.AddComponentParameter(3, "StepTitle", LocalResources.sFilter);
        builder.AddComponentParameter(4, "StepDescription", LocalResources.sChooseFilter);
        builder.CloseComponent();

        builder.OpenComponent<NavStep>(5);
        builder.AddComponentParameter(6, "Classes", new Enum[] { Margin.Me3 });
        builder.AddComponentParameter(7, "StepNumber", 2);
        builder.AddComponentParameter(8, "StepTitle", LocalResources.sDocumentsYears);
        builder.AddComponentParameter(9, "StepDescription", LocalResources.sChooseDocumentsAndYears);
        builder.CloseComponent();

        builder.OpenComponent<NavStep>(10);
        builder.AddComponentParameter(11, "Classes", new Enum[] { Margin.Me3 });
        builder.AddComponentParameter(12, "StepNumber", 3);
        builder.AddComponentParameter(13, "StepTitle", LocalResources.sRecipients);
        builder.AddComponentParameter(14, "StepDescription", LocalResources.sChooseRecipients);
        builder.CloseComponent();

        builder.OpenComponent<NavStep>(15);
        builder.AddComponentParameter(16, "Classes", new Enum[] { Margin.Me3 });
        builder.AddComponentParameter(17, "StepNumber", 4);
        builder.AddComponentParameter(18, "StepTitle", LocalResources.sCompleted);
        builder.AddComponentParameter(19, "StepDescription", LocalResources.sSendEmailToRecipients);
        builder.AddComponentParameter(20, "IsFinalStep", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// One content block per step number, each rendered by its own method.
    /// </summary>
    private void RenderStepperContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContentStep>(0);
        builder.AddComponentParameter(1, "StepNumber", 1);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderFilterStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(3);
        builder.AddComponentParameter(4, "StepNumber", 2);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderSelectionStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(6);
        builder.AddComponentParameter(7, "StepNumber", 3);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderRecipientsStep);
        builder.CloseComponent();

        builder.OpenComponent<ContentStep>(9);
        builder.AddComponentParameter(10, "StepNumber", 4);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderCompletedStep);
        builder.CloseComponent();
    }

    /// <summary>
    /// Two radio options with the same group name feeding _selectedRadio. The filter option is
    /// enabled through a function that checks HasFilters or HasSelectedDocument, so it tracks the
    /// grid state at the time it is evaluated.
    /// </summary>
    private void RenderFilterStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { FormValidation.FvRow });
        builder.AddComponentParameter(2, "ExtraClasses", "fv-plugins-icon-container fv-plugins-bootstrap5-row-valid");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<Div>(0);
            row.AddComponentParameter(1, "Classes", new Enum[] { GridContainer.Row });
            row.AddComponentParameter(2, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<Div>(0);
                columns.AddComponentParameter(1, "Classes", new Enum[] { GridContainer.ColLg6 });
                columns.AddComponentParameter(2, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<InputRadioOption>(0);
                    column.AddComponentParameter(1, "Name", "taxDocsRadios");
                    column.AddComponentParameter(2, "Value", "mass");
                    column.AddComponentParameter(3, "Checked", _selectedRadio == "mass");
                    column.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, val => _selectedRadio = val));
                    column.AddComponentParameter(5, "ChildContent", (RenderFragment)(option =>
                        RenderRadioOptionContent(option, "questionnaire-tablet", LocalResources.sNewSelection, LocalResources.sBulkDocumentSelection)));
                    column.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<Div>(3);
                columns.AddComponentParameter(4, "Classes", new Enum[] { GridContainer.ColLg6 });
                columns.AddComponentParameter(5, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<InputRadioOption>(0);
                    column.AddComponentParameter(1, "Name", "taxDocsRadios");
                    column.AddComponentParameter(2, "IsEnabled", new Func<bool>(() => HasFilters() || HasSelectedDocument()));
                    column.AddComponentParameter(3, "Value", "filter");
                    column.AddComponentParameter(4, "Checked", _selectedRadio == "filter");
                    column.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, val => _selectedRadio = val));
                    column.AddComponentParameter(6, "ChildContent", (RenderFragment)(option =>
                        RenderRadioOptionContent(option, "filter-tablet", LocalResources.sSelectedDocuments, LocalResources.sMyFilteredDocuments)));
                    column.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shared body for both radio options: an icon from KTTheme inserted as raw markup, then a bold
    /// title over a muted description.
    /// </summary>
    private void RenderRadioOptionContent(RenderTreeBuilder builder, string icon, string title, string description)
    {
        builder.AddContent(0, (MarkupString)KTTheme.GetIcon(icon, "fs-2tx me-5", ""));
        builder.OpenComponent<Span>(1);
        builder.AddComponentParameter(2, "Classes", new Enum[] { Display.Block, FontWeight.Semibold, TextPosition.Start });
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(text =>
        {
            text.OpenComponent<Span>(0);
            text.AddComponentParameter(1, "Classes", new Enum[] { TextColor.Gray900, FontWeight.Bold, Display.Block, FontSize.Fs4, Margin.Mb2 });
            text.AddComponentParameter(2, "ChildContent", (RenderFragment)(titleText => titleText.AddContent(0, title)));
            text.CloseComponent();

            text.OpenComponent<Span>(3);
            text.AddComponentParameter(4, "Classes", new Enum[] { TextColor.Muted, FontWeight.Semibold, FontSize.Fs6 });
            text.AddComponentParameter(5, "ChildContent", (RenderFragment)(descriptionText => descriptionText.AddContent(0, description)));
            text.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Year and document-type multi-selects. Each change calls OnYearsChange or OnDocumentsChange,
    /// each control is disabled while _isSelect2Disabled is set, and each reference is captured so
    /// those handlers can read the selection back.
    /// </summary>
    private void RenderSelectionStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Margin.Mb5 });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(years =>
        {
            RenderFieldLabel(years, 0, LocalResources.sYears);

            years.OpenComponent<Select2<KeyValuePair<int, string>>>(1);
            years.AddComponentParameter(2, "Datasource", _rangeOfYears);
            years.AddComponentParameter(3, "OnChangeMultiple", EventCallback.Factory.Create<KeyValuePair<int, string>[]>(this, OnYearsChange));
            years.AddComponentParameter(4, "Placeholder", LocalResources.sSelectYearPlaceholder);
            years.AddComponentParameter(5, "AllowClear", true);
            years.AddComponentParameter(6, "AllowMultiple", true);
            years.AddComponentParameter(7, "HideSearch", true);
            years.AddComponentParameter(8, "DropDownWidth", WidthMin.Min200px);
            years.AddComponentParameter(9, "DisableControl", new Func<bool>(() => _isSelect2Disabled));
            years.AddComponentReferenceCapture(10, value => _select2Years = (Select2<KeyValuePair<int, string>>)value);
            years.CloseComponent();

            RenderValidationMessage(years, 11, "Years");
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(3);
        builder.AddComponentParameter(4, "Classes", new Enum[] { Margin.Mb5 });
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(documents =>
        {
            RenderFieldLabel(documents, 0, LocalResources.sDocuments);

            documents.OpenComponent<Select2<KeyValuePair<int, string>>>(1);
            documents.AddComponentParameter(2, "Datasource", _documents);
            documents.AddComponentParameter(3, "OnChangeMultiple", EventCallback.Factory.Create<KeyValuePair<int, string>[]>(this, OnDocumentsChange));
            documents.AddComponentParameter(4, "Placeholder", LocalResources.sSelectDocumentsPlaceholder);
            documents.AddComponentParameter(5, "AllowClear", true);
            documents.AddComponentParameter(6, "AllowMultiple", true);
            documents.AddComponentParameter(7, "HideSearch", true);
            documents.AddComponentParameter(8, "DropDownWidth", WidthMin.Min200px);
            documents.AddComponentParameter(9, "DisableControl", new Func<bool>(() => _isSelect2Disabled));
            documents.AddComponentReferenceCapture(10, value => _select2Documents = (Select2<KeyValuePair<int, string>>)value);
            documents.CloseComponent();

            RenderValidationMessage(documents, 11, "Documents");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Recipients tag input with an email pattern, the subject input, and a summary of the document
    /// count. Both inputs write through the Recipients and Subject properties, so validation
    /// updates on every change.
    /// </summary>
    private void RenderRecipientsStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { FormValidation.FvRow, Margin.Mb10 });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(recipients =>
        {
            RenderFieldLabel(recipients, 0, LocalResources.sRecipients);

            recipients.OpenComponent<InputTag>(1);
            // IsTagifyDisabled is set and cleared by DisableButtonsAndInputs and
            // EnableButtonsAndInputs.
            recipients.AddComponentParameter(2, "ReadOnly", IsTagifyDisabled);
            recipients.AddComponentParameter(3, "Pattern", RegexType.Email.GetDescription());
            recipients.AddComponentParameter(4, "Placeholder", LocalResources.sAddEmailRecipients);
            recipients.AddComponentParameter(5, "Value", Recipients);
            recipients.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => Recipients = value));
            recipients.AddComponentReferenceCapture(7, value => _emailRecipients = (InputTag)value);
            recipients.CloseComponent();

            RenderValidationMessage(recipients, 8, "Recipients");
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(3);
        builder.AddComponentParameter(4, "Classes", new Enum[] { FormValidation.FvRow, Margin.Mb10 });
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(subject =>
        {
            RenderFieldLabel(subject, 0, LocalResources.sEmailSubject);

            subject.OpenComponent<InputEdit>(1);
            subject.AddComponentParameter(2, "BindValueOnInput", true);
            subject.AddComponentParameter(3, "Autocomplete", false);
            subject.AddComponentParameter(4, "Required", true);
            subject.AddComponentParameter(5, "Placeholder", LocalResources.sSendTaxDocs);
            subject.AddComponentParameter(6, "Value", Subject);
            subject.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Subject = value));
            subject.AddComponentReferenceCapture(8, value => _emailSubject = (InputEdit)value);
            subject.CloseComponent();

            RenderValidationMessage(subject, 9, "Subject");
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(6);
        builder.AddComponentParameter(7, "Classes", new Enum[] { FormValidation.FvRow, Margin.Mb5 });
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(summary =>
        {
            summary.OpenComponent<Div>(0);
            summary.AddComponentParameter(1, "Classes", new Enum[] { FontSize.Fs7 });
            summary.AddComponentParameter(2, "ChildContent", (RenderFragment)(count =>
            {
                // A count above 1 uses the plural text and exactly 1 the singular; null or 0 shows
                // nothing. For a count of 3 the plural format receives "<b>3</b>", which renders
                // bold because the text is added as a MarkupString.
                var text = _docsRetrievedCount > 1
                    ? string.Format(LocalResources.sDocumentsSelectedToSend, $"<b>{_docsRetrievedCount}</b>")
                    : _docsRetrievedCount == 1
                        ? string.Format(LocalResources.sDocumentSelectedToSend, $"<b>{_docsRetrievedCount}</b>")
                        : "";

                count.AddContent(0, (MarkupString)text);
            }));
            summary.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows _status, coloured red while _hasEmailError is set and muted otherwise, beneath a fixed
    /// heading.
    /// </summary>
    private void RenderCompletedStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Width.W100, TextPosition.Center });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(wrapper =>
        {
            wrapper.OpenComponent<Div>(0);
            wrapper.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexDirection.ColumnFluid });
            wrapper.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Span>(0);
                content.AddComponentParameter(1, "Classes", new Enum[] { FontWeight.Bold, FontSize.Fs5 });
                content.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, LocalResources.sSendEmailToRecipients)));
                content.CloseComponent();

                content.OpenElement(3, "label");
                content.AddAttribute(4, "class", "form-check-label fs-6 " + (_hasEmailError ? "text-danger" : "text-muted") + " mt-5");
                content.AddContent(5, _status);
                content.CloseElement();
            }));
            wrapper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Label with the given text followed by a colon. It uses sequence, sequence+1 and sequence+2,
    /// so callers leave that range free.
    /// </summary>
    private void RenderFieldLabel(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<Label>(sequence);
        builder.AddComponentParameter(sequence + 1, "Classes", new Enum[] { FormControlStyle.FormLabel, FontSize.Fs6, FontWeight.Bold });
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(label =>
        {
            label.AddContent(0, text);
            label.AddContent(1, ":");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Passes the entire error dictionary and a field key to CustomValidationMessage. It uses three
    /// sequence numbers from the given start, and the key must match one written into
    /// _formValidationErrors.
    /// </summary>
    private void RenderValidationMessage(RenderTreeBuilder builder, int sequence, string field)
    {
        builder.OpenComponent<CustomValidationMessage>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ValidationErrors", _formValidationErrors);
        builder.CloseComponent();
    }

    /// <summary>
    /// Back and next buttons. Back is shown only while IsBackButtonvisible is set and calls
    /// DecreaseStep; next carries the step-dependent label and busy text and calls
    /// OnButtonClickFunctionality. Both references are captured for the enable and disable helpers.
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, FlexAlign.Stack });
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(footer =>
        {
            footer.OpenComponent<Div>(0);
            footer.AddComponentParameter(1, "Classes", new Enum[] { Margin.Me3, Margin.Me3 });
            footer.AddComponentParameter(2, "ChildContent", (RenderFragment)(back =>
            {
                back.OpenComponent<Button>(0);
                back.AddComponentParameter(1, "Classes", new Enum[] { WidthMin.Min100px, FontSize.Fs5 });
                back.AddComponentParameter(2, "Color", ButtonColor.Light);
                back.AddComponentParameter(3, "Visible", IsBackButtonvisible);
                back.AddComponentParameter(4, "Text", LocalResources.sPreviousButton);
                back.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<Button>(this, DecreaseStep));
                back.AddComponentReferenceCapture(6, value => _backBtn = (Button)value);
                back.CloseComponent();
            }));
            footer.CloseComponent();

            footer.OpenComponent<Div>(3);
            footer.AddComponentParameter(4, "ChildContent", (RenderFragment)(next =>
            {
                next.OpenComponent<Button>(0);
                next.AddComponentParameter(1, "Classes", new Enum[] { WidthMin.Min100px, FontSize.Fs5 });
                next.AddComponentParameter(2, "Color", ButtonColor.Primary);
                next.AddComponentParameter(3, "Text", _nextButtonText);
                next.AddComponentParameter(4, "IndicatorText", NextButtonIndicatorText);
                next.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<Button>(this, OnButtonClickFunctionality));
                next.AddComponentReferenceCapture(6, value => _nextBtn = (Button)value);
                next.CloseComponent();
            }));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
