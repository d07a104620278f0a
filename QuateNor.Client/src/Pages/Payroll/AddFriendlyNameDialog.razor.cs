/*
 * Renders a small modal for editing and saving the friendly name of a supplier contract. Show
 * resets the model and errors, loads the current name and opens the dialog. Every edit goes
 * through the NAME setter, which stores the value on the model and keeps the length error up to
 * date. The dialog's save and cancel actions call SubmitForm and CancelForm. Submit trims the
 * name, stops on a validation error or an unchanged value, sends the model with a PUT to
 * ebills/friendlyName and raises OnSubmit. Cancel asks for confirmation when a non-empty, changed
 * name would be lost.
 */
using Common.Libs.Extensions;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using static Common.Localization.GlobalResources;
using static QuateNor.Shared.Resources.LocalResources;

namespace QuateNor.Client.Pages.Payroll;

public class AddFriendlyNameDialog : ComponentBase
{
    /// <summary>
    /// Both references are filled by the capture callbacks during rendering, so Show and the button
    /// helpers can only be used after the first render.
    /// </summary>
    private Dialog _friendlyNameDialogComponent = null!;
    private InputEdit _friendlyName = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddComponentParameter(1, "Classes", new Enum[] { ModalSize.Small });
        builder.AddComponentParameter(2, "HeaderText", sInsertFriendlyName);
        builder.AddComponentParameter(3, "SaveButtonText", Common.Localization.GlobalResources.sSave);
        builder.AddComponentParameter(4, "CloseButtonText", Common.Localization.GlobalResources.sCancel);
        builder.AddComponentParameter(5, "OnSubmit", new Func<Task<bool>>(SubmitForm));
        builder.AddComponentParameter(6, "OnCancel", new Func<Task<bool>>(CancelForm));
        builder.AddAttribute(7, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<InputEdit>(8);
            body.AddComponentParameter(9, "BindValueOnInput", true);
            body.AddComponentParameter(10, "Label", sFriendlyName);
            body.AddComponentParameter(11, "Classes", new Enum[] { Margin.MB5 });
            body.AddComponentParameter(12, "Autocomplete", false);
            body.AddComponentParameter(13, "Name", "FriendlyName");
            body.AddComponentParameter(14, "Required", false);
            body.AddComponentParameter(15, "Placeholder", sInsertFriendlyName);
            // Value and ValueChanged form a two-way binding through NAME; with BindValueOnInput
            // set, each keystroke runs the setter and revalidates.
            body.AddComponentParameter(16, "Value", NAME);
            body.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NAME = value));
            body.AddComponentReferenceCapture(18, component => _friendlyName = (InputEdit)component);
            body.CloseComponent();

            body.OpenComponent<Div>(20);
            body.AddComponentParameter(21, "Classes", new Enum[] { Display.Flex, AlignItems.Center, JustifyContent.Between });
            body.AddAttribute(22, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Div>(23);
                row.AddComponentParameter(24, "Classes", new Enum[] { ClearFix.ClearFix, Display.Block });
                row.AddAttribute(25, "ChildContent", (RenderFragment)(message =>
                {
                    message.OpenComponent<CustomValidationMessage>(26);
                    // This key must match nameof(FriendlyNameInput.FriendlyName), the key the NAME
                    // setter writes into FormValidationErrors, or the message never shows.
                    message.AddComponentParameter(27, "For", "FriendlyName");
                    message.AddComponentParameter(28, "ValidationErrors", FormValidationErrors);
                    message.CloseComponent();
                }));
                row.CloseComponent();

                row.OpenComponent<Div>(30);
                row.AddComponentParameter(31, "Classes", new Enum[] { Float.End, Display.Block, Padding.PS2 });
                row.AddAttribute(32, "ChildContent", (RenderFragment)(counter =>
                {
                    // Counts the untrimmed text, so "abc " shows 4/50 while typing.
                    counter.AddContent(33, NAME?.Length ?? 0);
                    counter.AddContent(34, "/50");
                }));
                row.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(35, component => _friendlyNameDialogComponent = (Dialog)component);
        builder.CloseComponent();
    }

	public async Task Show(Guid? supplierContractId, string? friendlyName)
	{
        FormValidationErrors.Clear();
        FormValidationErrors = new ();
        ModelToSubmit = new();
        // A null id becomes Guid.Empty here rather than throwing.
        ModelToSubmit.SupplierContractId = supplierContractId!.GetValueOrDefault();
        NAME = friendlyName;
        InitialValue = friendlyName;
        // The input is also set directly because it keeps its own text; assigning NAME alone only
        // updates the model.
        _friendlyName.SetValue(friendlyName);
		await _friendlyNameDialogComponent.Show();
	}

    public async Task<bool> SubmitForm()
    {
        // Reassigning through the setter trims and revalidates in one step: a 52-character entry
        // with a space at each end becomes 50 characters and its length error is removed.
        NAME = ModelToSubmit.FriendlyName?.Trim();

        if (FormValidationErrors?.Any() is true)
            return false;
        
        // InitialValue is the untrimmed value passed to Show, so an initial "abc" edited to "abc "
        // counts as unchanged and the dialog just closes with an info alert.
        if(InitialValue == NAME)
		{
            await SW.ShowAlertInfo(sNoChangesFound);
            await _friendlyNameDialogComponent.Hide();
            return false;
        }

        try
        {

            // Buttons are locked before the request so the dialog cannot be saved or closed twice;
            // the finally block unlocks them whether the request succeeds or throws.
            await DisableButtons();

            await Http.PutResponse("ebills/friendlyName", ModelToSubmit);

            // Listeners receive the trimmed name, and only after the PUT returned without an
            // exception.
            await OnSubmit.InvokeAsync(ModelToSubmit.FriendlyName);

            await _friendlyNameDialogComponent.Hide();

            return true;

        }
        catch (Exception e)
        {
            // Any failure keeps the dialog open and shows the exception message.
            await SW.ShowAlertError(e.Message, sError);
            return false;
        }
        finally
        {
            await EnableButtons();
        }
    }

    private async Task<bool> CancelForm()
    {
		// A cleared field skips the prompt even if a name existed before, because only non-empty
		// changed values are treated as unsaved work.
		if (!string.IsNullOrEmpty(NAME) && InitialValue != NAME)
		{
            var result = await SW.ShowConfirmation(
                sSaveQuestion,
                null,
                true,
                true,
                true,
                sOk,
                Common.Localization.GlobalResources.sCancel,
                null);

            // A dismissed prompt returns false and leaves the input and errors as they are.
            if (result.IsDismissed)
                return false;
		}

        _friendlyName.SetValue(string.Empty);
        FormValidationErrors.Clear();

        return true;
    }
    
    private async Task EnableButtons()
    {
        _friendlyNameDialogComponent.DefaultCloseButton.Enabled = true;
        _friendlyNameDialogComponent.DefaultSaveButton.Enabled = true;
        await _friendlyNameDialogComponent.DefaultSaveButton.StopIndicator();
    }

    private async Task DisableButtons()
    {
        _friendlyNameDialogComponent.DefaultCloseButton.Enabled = false;
        _friendlyNameDialogComponent.DefaultSaveButton.Enabled = false;
        await _friendlyNameDialogComponent.DefaultSaveButton.StartIndicator();
    }

    #region Form Validations
    /// <summary>
    /// Maps a field name to its messages; the only key used is "FriendlyName".
    /// </summary>
    private Dictionary<string, string[]> FormValidationErrors = new();
    #endregion

    /// <summary>
    /// Accepts 1 to 50 characters other than line breaks, so a 51-character name fails while empty
    /// text is never checked against it.
    /// </summary>
    private static readonly Regex regex = new Regex("^.{1,50}$");

    #region Model
    private FriendlyNameInput ModelToSubmit = new();
    /// <summary>
    /// Getter and setter read and write the model directly, so the input, the counter and the
    /// submitted payload all share one value.
    /// </summary>
    private string? NAME
	{
		get => ModelToSubmit.FriendlyName;
		set
		{
			ModelToSubmit.FriendlyName = value;

			// The old error is removed first, so the check below reflects only the current value.
			FormValidationErrors.Remove(nameof(FriendlyNameInput.FriendlyName));
			if (!string.IsNullOrEmpty(ModelToSubmit.FriendlyName) && !regex!.IsMatch(ModelToSubmit.FriendlyName) && !FormValidationErrors.ContainsKey(nameof(FriendlyNameInput.FriendlyName)))
			{
                FormValidationErrors.Add(nameof(FriendlyNameInput.FriendlyName), new string[] { $"{sFriendlyNameOutOfRange}" });
			}
		}
	}

    /// <summary>
    /// The name given to Show, compared against NAME by both submit and cancel to detect changes.
    /// </summary>
    private string? InitialValue { get; set; }

    private record FriendlyNameInput
    {
        [Required(AllowEmptyStrings = false, ErrorMessageResourceName = nameof(sIsRequired), ErrorMessageResourceType = typeof(QuateNor.Shared.Resources.LocalResources))]
        public Guid SupplierContractId { get; set; }

        [Required(AllowEmptyStrings = true, ErrorMessageResourceName = nameof(sIsRequired), ErrorMessageResourceType = typeof(QuateNor.Shared.Resources.LocalResources))]
        public string? FriendlyName { get; set; }
    }
    #endregion

    #region Inject
    [Inject] ISweetAlertService SW { get; set; } = null!;
    [Inject] private HttpClient Http { get; set; } = null!;
    #endregion

    #region Parameters
    /// <summary>
    /// Raised with the trimmed name after a successful save.
    /// </summary>
    [Parameter]
    public EventCallback<string?> OnSubmit { get; set; }
    #endregion
}
