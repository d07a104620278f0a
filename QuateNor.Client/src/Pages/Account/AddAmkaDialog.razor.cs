/*
 * A Blazor modal for entering or editing an 11-digit AMKA value, which it sends to the server as a
 * PUT request. BuildRenderTree builds a Metronic Dialog whose body holds an InputEdit bound
 * through the AMKA property and a validation message that reads the shared _formValidationErrors
 * dictionary. Show must run after the first render, because it uses the captured component
 * references; it resets state and records the starting value for later comparison. Save and cancel
 * are passed to the dialog as callbacks that return a bool.
 */
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using QuateNor.Shared.Resources;
using Common.Localization;
using Common.Libs.Extensions;

namespace QuateNor.Client.Pages.Account;

public class AddAmkaDialog : ComponentBase
{
    #region Services

    [Inject]
    private ISweetAlertService SW { get; set; }
    [Inject]
    private HttpClient Http { get; set; }

    #endregion

    record AMKAInput
    {
        [Required(AllowEmptyStrings = false, ErrorMessageResourceName = nameof(LocalResources.sIsRequired), ErrorMessageResourceType = typeof(LocalResources))]
        public string AMKA { get; set; }
    }

    private Metronic.Components.Modals.Dialog _amkaDialogComponent;

    [Parameter]
    public EventCallback OnSubmit { get; set; }

    private string InitialModel { get; set; }

    /// <summary>
    /// Errors are keyed by the property name "AMKA", which matches the For parameter of the
    /// validation message. Any entry makes SubmitForm return false.
    /// </summary>
    private Dictionary<string, string[]> _formValidationErrors = new();
    private AMKAInput _modelToSubmit = new();

    private Metronic.Components.Forms.InputEdit _amka;
    private string AMKA
    {
        get { return _modelToSubmit.AMKA; }
        // Each assignment drops the old error and revalidates. An empty value gets the required
        // error. "1234567890" (10 chars) or "1234567890a" (a letter) gets the length error, and
        // "12345678901" gets no entry.
        set
        {
            _modelToSubmit.AMKA = value;

            _formValidationErrors.Remove(nameof(_modelToSubmit.AMKA));

            if (string.IsNullOrEmpty(_modelToSubmit.AMKA) && !_formValidationErrors.ContainsKey(nameof(_modelToSubmit.AMKA)))
            {
                _formValidationErrors.Add(nameof(_modelToSubmit.AMKA), new string[] { LocalResources.sIsRequired });
            }

			if (!string.IsNullOrEmpty(_modelToSubmit.AMKA))
			{
                if(_modelToSubmit.AMKA.Length != 11 || !_modelToSubmit.AMKA.All(char.IsDigit))
                {
					if (!_formValidationErrors.ContainsKey(nameof(_modelToSubmit.AMKA)))
					{
						_formValidationErrors.Add(nameof(_modelToSubmit.AMKA), new string[] { LocalResources.sAMKALengthValidation });
					}
				}
			}
		}
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Metronic.Components.Modals.Dialog>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { ModalSize.Medium });
        builder.AddComponentParameter(2, "HeaderText", LocalResources.sInsertAMKA);
        builder.AddComponentParameter(3, "SaveButtonText", GlobalResources.sSave);
        builder.AddComponentParameter(4, "CloseButtonText", GlobalResources.sCancel);
        builder.AddComponentParameter(5, "OnSubmit", new Func<Task<bool>>(SubmitForm));
        builder.AddComponentParameter(6, "OnCancel", new Func<Task<bool>>(CancelForm));
        builder.AddAttribute(7, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<Metronic.Components.Forms.InputEdit>(8);
            body.AddComponentParameter(9, "BindValueOnInput", true);
            body.AddComponentParameter(10, "Label", LocalResources.sAMKA);
            body.AddComponentParameter(11, "Classes", new Enum[] { Margin.mb_5 });
            body.AddComponentParameter(12, "Autocomplete", false);
            body.AddComponentParameter(13, "Name", "AMKA");
            body.AddComponentParameter(14, "Required", true);
            body.AddComponentParameter(15, "Placeholder", LocalResources.sInsertAMKA);
            body.AddComponentParameter(16, "Value", AMKA);
            // Values reported by the input come back through this setter, so each change is
            // revalidated.
            body.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => AMKA = value));
            // The captured reference lets Show and CancelForm push values into the input with
            // SetValue.
            body.AddComponentReferenceCapture(18, component => _amka = (Metronic.Components.Forms.InputEdit)component);
            body.CloseComponent();
            body.AddMarkupContent(19, "\r\n        ");
            body.OpenComponent<Metronic.Components.Forms.Validations.CustomValidationMessage>(20);
            body.AddComponentParameter(21, "For", "AMKA");
            body.AddComponentParameter(22, "ValidationErrors", _formValidationErrors);
            body.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(23, component => _amkaDialogComponent = (Metronic.Components.Modals.Dialog)component);
        builder.CloseComponent();
    }

    #region Public Methods
     
    public async Task Show(string amka)
    {
        _formValidationErrors.Clear();
        _formValidationErrors = new();
        _modelToSubmit = new();

        InitialModel = amka;

        // Writing the model directly skips the property setter, so the dialog opens with no error
        // shown even when amka is empty.
        _modelToSubmit.AMKA = amka;

        // SetValue only runs for a non-empty value. An empty amka leaves whatever the input
        // already holds, which CancelForm clears.
        if (!string.IsNullOrEmpty(amka))
        {
            _amka.SetValue(amka);
        }

        await _amkaDialogComponent.Show();
    }

    public async Task<bool> SubmitForm()
    {
        // Re-assigning through the property reruns validation, so an untouched empty field gets
        // its required error before the check below.
        AMKA = _modelToSubmit.AMKA;

        if (_formValidationErrors?.Any() == true)
        {
            return false;
        }

        // An unchanged value is not sent: the dialog shows an info alert, hides itself and returns
        // false.
        if(InitialModel == AMKA)
        {
            await SW.ShowAlertInfo(LocalResources.sNoChangesFound);
            await _amkaDialogComponent.Hide();
            return false;
        }
        
        var successfulSave = false;

        try
        {
            // Both buttons stay disabled while the request runs, and the finally block re-enables
            // them even when the PUT throws.
            await DisableButtons();

            await Http.PutResponse($"account/amka", _modelToSubmit.AMKA);

            // The parent is notified only after the PUT returns without an exception, and before
            // the dialog hides.
            await OnSubmit.InvokeAsync();

            await _amkaDialogComponent.Hide();

            successfulSave = true;

        }
        catch (Exception ex)
        {
            // The exception message appears in an error alert and the dialog stays open with the
            // entered value.
            await SW.ShowAlertError(ex.Message, GlobalResources.sError);
            successfulSave = false;
        }
        finally
        {
            await EnableButtons();
        }

        return successfulSave;
    }

    private async Task<bool> CancelForm()
    {
        // Confirmation is asked only for a non-empty, changed value. Dismissing it returns false
        // and keeps the dialog open.
        if (!string.IsNullOrEmpty(AMKA) && InitialModel != AMKA)
        {
            var continueClosing = await SW.ShowConfirmation(LocalResources.sSaveQuestion);
            if (continueClosing.IsDismissed)
			{
				return false;
			}
        }

        // Clearing the input and errors here leaves a blank form for the next Show.
        _amka.SetValue(string.Empty);
        _formValidationErrors.Clear();
        return true;
    }

    private async Task EnableButtons()
    {
        _amkaDialogComponent.DefaultCloseButton.Enabled = true;
        _amkaDialogComponent.DefaultSaveButton.Enabled = true;

        await _amkaDialogComponent.DefaultSaveButton.StopIndicator();
    }

    private async Task DisableButtons()
    {
        _amkaDialogComponent.DefaultCloseButton.Enabled = false;
        _amkaDialogComponent.DefaultSaveButton.Enabled = false;

        // The save button shows its busy indicator until EnableButtons stops it.
        await _amkaDialogComponent.DefaultSaveButton.StartIndicator();
    }
    #endregion
}
