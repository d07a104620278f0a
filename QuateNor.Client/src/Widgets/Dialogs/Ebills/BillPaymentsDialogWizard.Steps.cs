/*
 * Holds the state and step logic of a five-step bill-payment wizard dialog. It loads the user's
 * bank accounts into select options, builds a receipt from the payment details, refreshes the OTP
 * countdown, and moves the wizard forward one step per click. OnClickAfterSavingChecks raises
 * _currentStep first and then runs the handler for the new step. Errors from any step are shown in
 * a confirmation popup, and buttons and inputs are re-enabled after every click.
 */
using Common.Libs.Extensions;
using Metronic.Components;
using Microsoft.AspNetCore.Components;
using Common.Libs.Exceptions;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using System.Text.RegularExpressions;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Metronic.Components.Forms;
using Metronic.Keenthemes;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Options;
using QuateNor.Shared.Models.EPayments;
using Microsoft.AspNetCore.Authorization;
using QuateNor.Client.Services;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using System.ComponentModel;
using QuateNor.Shared.Resources;
using static Metronic.Components.Forms.InputEdit;
using System.Net.Http.Headers;

namespace QuateNor.Client.Widgets.Dialogs.Ebills;

public partial class BillPaymentsDialogWizard: IDisposable
{
    [Inject]
    private TenantStateService TenantStateService { get; set; }
    
    /// <summary>
    /// Navigation
    /// </summary>
    [Inject] private NavigationManager Navigation { get; set; }
    
    [Inject]
    private IKTTheme KTTheme { get; set; }
    
    //Initial parameters for Bill Payments Wizard Dialog
    public string InitialAmount { get; set; } = string.Empty;
    public string InitialName { get; set; } = string.Empty;
    
    /// <summary>
    /// Select component bound to the account options that LoadSelectInputValues builds from
    /// _ibanDtlsList.
    /// </summary>
    private Select2<CustomIbanDisplay> _select2Iban = new Select2<CustomIbanDisplay>();
    private CustomIbanDisplay _slctedIban = new CustomIbanDisplay();
    /// <summary>
    /// Raw account list from the payment service; each entry with a non-empty Iban becomes one
    /// entry in _customIbanDisplay.
    /// </summary>
    private List<UserBankAccountResponseDto>? _ibanDtlsList = new List<UserBankAccountResponseDto>();
    private List<CustomIbanDisplay>? _customIbanDisplay = new List<CustomIbanDisplay>();
    private EPaymentsWizardValidationDto _modelToSubmit = new EPaymentsWizardValidationDto();
    private string? _selectedIban = string.Empty;

    /// <summary>
    /// Validation errors per form field, each key holding an array of messages.
    /// </summary>
    private Dictionary<string, string[]> _formValidationErrors = new Dictionary<string, string[]>();
    //Buttons names
    private string _nextButtonText = LocalResources.sNextButton;
    
    //Current step
    private int _currentStep = 1;
    
    /// <summary>
    /// PaymentsByRef response dto properties
    /// </summary>
    private string _title=string.Empty;
    private string _subTitle=string.Empty;
    private string _supplierIcon = string.Empty;
    private string _organizationSearchName = string.Empty;
    private bool _firstRender = true;
    private string RfCode { get; set; } = string.Empty;
    private string _organizationId = string.Empty;
    private string _commissionValue = string.Empty;
    /// <summary>
    /// For Step Three distributions
    /// <remarks>Form State Object</remarks>
    /// </summary>
    private Dictionary<string, string> _userInputList = new Dictionary<string, string>();
    private Dictionary<string, InputEdit> _inputEditComponents = new Dictionary<string, InputEdit>();
    /// <summary>
    /// Flag for recomputing the commission.
    /// </summary>
    private  bool _recalculateCommsion = true;
    private string _step3FormatedAmount = string.Empty;
    /// <summary>
    /// For Step Extra Inputs Get/Display Distributions
    /// </summary>
    private List<ExtraInputFieldsResponseDto> _extraInputs = new List<ExtraInputFieldsResponseDto>();
    private PaymentForOtpResponseDto _otpResponse = new PaymentForOtpResponseDto();
    /// <summary>
    /// OTP countdown, two minutes by default; SetTimerForOtpExpiration overwrites it on every tick.
    /// </summary>
    protected TimeSpan TimeLeft { get; set; } = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Code fields - Distributions
    /// </summary>
    private string _code_1=string.Empty;
    private string _code_2=string.Empty;
    private string _code_3=string.Empty;
    private string _code_4=string.Empty;
    private string _code_5=string.Empty;
    private string _code_6=string.Empty;
    private string _epsilonPayUserException = string.Empty;
    private string _paymentDtlsOrganizationName = string.Empty;
    private string _paymentDtlsClearanceRef = string.Empty;
    private string _paymentDtlsRef = string.Empty;
    /// <summary>
    /// IsStepXContentLoading original state with true value until we get the respective content
    /// </summary>
    private bool _isStep2ContentLoading = true;
    private bool _isStep3ContentLoading = true;
    private bool _isStep5ContentLoading = true;
    
    /// <summary>
    /// Matches text of 1 to 30 characters, with no line breaks.
    /// </summary>
    private static readonly Regex regex = new Regex(@"^.{1,30}$");
    private async Task LoadSelectInputValues()
    {
        _ibanDtlsList = await PaymentService.GetUserBankAccounts();

        // A null result and an empty list both go to the else branch and throw.
        if (_ibanDtlsList?.Any() == true)
        {
            foreach (var iban in _ibanDtlsList)
            {
                // Entries that are null or have an empty Iban are skipped silently.
                if ((iban != null) &&
                    (!string.IsNullOrEmpty(iban.Iban)))
                {
                    // Keeps only the last four characters of the IBAN for display, so the full
                    // number is never shown in the option text.
                    string ibanLastFour = iban.Iban.Substring(iban.Iban.Length - 4);
                    // The option keeps the full IBAN as its key, the alias (or "") as its label,
                    // and a masked sub-label. For example, a balance of 1250.5 formats with N2 as
                    // "1,250.50" under an en-US culture, giving "**1234 - 1,250.50 €".
                    _customIbanDisplay.Add(new CustomIbanDisplay()
                    {
                        Key = iban.Iban,
                        Value = iban.Alias ?? "",
                        SubValue = $"**{ibanLastFour} - {iban.AvailableBalance.ToString($"N{2}")} €"
                    });
                }
            }
            await InvokeAsync(StateHasChanged);
        }
        else
        {
            // The caller's catch turns this into the unexpected-error popup.
            throw new Exception(LocalResources.sEpsilonPayNoIbanAccounts);
        }
    }

    private async Task GetPaymentDetails()
    {
        // Looks up the completed payment by the instruction id from the OTP response and the
        // supplier contract bill id.
        var paymentDetails = await PaymentService.GetPaymentDetails(_otpResponse?.InstrId, ClientName, null, _supplierContractBillId);
        
        if (paymentDetails is not null)
        {
            _paymentDtlsOrganizationName = paymentDetails.OrganizationName;
            _paymentDtlsClearanceRef = paymentDetails.ClearanceRef;
            _paymentDtlsRef = paymentDetails.PaymentRef;
            _paymentDtlsAmount = paymentDetails.Amount;
            // The total adds the commission to the paid amount, so 100 plus 1.50 shows as "101.50
            // €".
            decimal totalAmount = paymentDetails.Amount + _commission;
            _totalAmountValue = totalAmount.ToString("N2") + " €";
            // Null when the service returns no transaction date.
            _paymentDtlsTransactionDate = paymentDetails?.TransactionDate?.ToString("dd/MM/yyyy");
            // The receipt uses the IBAN chosen in the wizard, not a value from the service.
            _receipt = new EPaymentReceiptDto()
            {
                CustomerName = ClientName,
                Description = _paymentDtlsOrganizationName,
                DebtorIBan = _selectedIban,
                PaymentRef= _paymentDtlsRef,
                TransactionDate = paymentDetails?.TransactionDate,
                Amount = _paymentDtlsAmount,
                CommissionAmount = _commission,
                ClearanceRef = _paymentDtlsClearanceRef
            };
        }
    }

    /// <summary>
    /// Called with the remaining time on each countdown tick.
    /// </summary>
    private async void SetTimerForOtpExpiration(TimeSpan timeLeft)
    {
        TimeLeft = timeLeft;
        await InvokeAsync(StateHasChanged);

        if (TimeLeft.TotalSeconds > 0)
        {
            // While time remains, the step-4 Next button is enabled only once the OTP code has no
            // spaces, meaning every code box is filled. At zero the button state is left
            // untouched.
            _nextBtnStep4.Enabled = !GetOtpCodeFromUserInput().Contains(" ");
        }
    }

    private async Task OnClickAfterSavingChecks()
    {
        try
        {
            // The counter is raised before the checks below, so each check tests the step being
            // entered. If step 3 returns false, the counter stays at 3 and the button text is not
            // reset, but the finally block still runs.
            _currentStep = _currentStep + 1;

            if (_currentStep == 2)
            {
                await Step2WizardFunctionality();
            }

            if (_currentStep == 3)
            {
                if (!await Step3WizardFunctionality())
                {
                    return;
                }
            }

            //OTP - CASE 4
            if (_currentStep == 4)
            {
                await Step4WizardFunctionality();
            }

            //Show Payment Details and Close Wizard - CASE 5
            if (_currentStep == 5)
            {
                await Step5WizardFunctionality();
            }

            // Clamps the counter at 5 and relabels the button as Close. The early return skips the
            // reset to Next below.
            if (_currentStep >= 5)
            {
                //Rename button HERE                
                _currentStep = 5;
                _nextButtonText = LocalResources.sClose;
                return;
            }

            _nextButtonText = LocalResources.sNextButton;
        }
        catch (WrongOtpException e)
        { 
            // A wrong OTP only shows the message. The dialog stays open and the unexpected-error
            // flag is left unset.
            await SW.ShowConfirmation(e.Message, GlobalResources.sError, closeOnClickOutside: false, showCancelButton: false,
                showDenyButton: false, confirmButtonText: GlobalResources.sOk); }
        catch (Exception e)
        {
            // Any other error is flagged as unexpected before the popup is shown.
            _hasUnexpectedException = true;
            var result = await SW.ShowConfirmation(e.Message, GlobalResources.sError, closeOnClickOutside: false, showCancelButton: false,
                showDenyButton: false, confirmButtonText: GlobalResources.sOk);

            // If the popup is dismissed rather than confirmed, the dialog stays open.
            if (result.IsDismissed)
            {
                return;
            }
            
            await _billPaymentsWizardDialog.Hide();
        }
        finally
        {
            // Runs on every path, including the early returns and both catches, so the controls
            // never stay disabled after a click.
            await EnableButtonsAndInputs();
            await InvokeAsync(StateHasChanged);
        }
    }
}
