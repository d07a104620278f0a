/*
 * Code-behind for a Blazor wizard dialog that collects debt payment details. It tracks the current
 * step, the chosen IBAN and the user's typed values, and it enables or disables the submit button
 * as the inputs change. It also holds references to the dialog, its buttons and its input
 * components.
 */
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Common.Shared.AccServices.Enums;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Grid;
using Metronic.Components.Modals;
using Metronic.Components.Stepper;
using Metronic.Components.Typography;
using Metronic.Enums;
using Metronic.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Client.Pages.Profile;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Resources;
using Metronic.Interfaces;

namespace QuateNor.Client.Widgets.Dialogs.Debts;

public partial class DebtsPaymentsDialogWizard : KTComponent
{
    #region State Parameters

    private async Task OnIbanChange(CustomIbanDisplay value)
    {
        // Only the Iban of the chosen display item is kept. UpdateButtons runs before
        // StateHasChanged, so the re-render shows the updated button state.
        _selectedIban = value.Iban;
        UpdateButtons();
        StateHasChanged();
    }
    
    private async Task OnExtraInputFieldChanged(string key, string value)
    {
        // An empty string disables submit, while null or any non-empty text enables it. For
        // example, "" disables it and "a" enables it. Only the field being changed is checked.
        if (value != null && value.Length == 0)
        {
            _submitButtonDisabled = true;
        }
        else
        {
            _submitButtonDisabled = false;
        }
        // The indexer adds a new key or overwrites an existing one, so each key keeps only its
        // latest value.
        _userInputList[key] = value;
    }
    
    /// <summary>
    /// Steps are counted from 1.
    /// </summary>
    private int _currentStep { get; set; } = 1;

    #endregion

    #region Component References

    private Dialog? _debtPaymentsWizardDialog;
    private Button? _closeBtn;
    private Button? _nextBtn;
    private Button? _backBtn;
    private Button? _nextBtnStep4;
    private Button? _submitPaymentBtn;

    private string? _code_1;
    private string? _code_2;
    private string? _code_3;
    private string? _code_4;
    private string? _code_5;
    private string? _code_6;

    private InputEdit? _in1;
    private InputEdit? _in2;
    private InputEdit? _in3;
    private InputEdit? _in4;
    private InputEdit? _in5;
    private InputEdit? _in6;

    private InputEdit? _clientNameInput;
    private InputEdit? _rfCodeInput;
    private InputEdit? _amountInput;
    /// <summary>
    /// Starts empty and is keyed by string.
    /// </summary>
    private Dictionary<string, InputEdit?> _inputEditComponents = [];
    private Select2<CustomIbanDisplay> _select2Iban;


    #endregion
}
