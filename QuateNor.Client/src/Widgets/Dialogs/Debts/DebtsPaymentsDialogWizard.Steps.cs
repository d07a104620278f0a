/*
 * Holds the state and step logic of a multi-step payment wizard dialog. It loads the user's bank
 * accounts for selection, keeps six one-character OTP fields and a countdown, and turns the
 * payment-details response into display strings and a receipt. NextWizard drives the flow: it
 * increments _currentStep, runs the work for the step it lands on, and rolls the counter back on
 * failure. After each attempt it re-enables the buttons and re-renders.
 */
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Metronic.Components.Forms;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using System.Text.RegularExpressions;
using QuateNor.Client.Services;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Dialogs.Debts
{
    public partial class DebtsPaymentsDialogWizard
    {
        private CustomIbanDisplay _slctedIban = new CustomIbanDisplay();

        private List<UserBankAccountResponseDto> _ibanDtlsList = new List<UserBankAccountResponseDto>();

        /// <summary>
        /// Picker entries built from _ibanDtlsList by InitializeIbanDtlsList, keyed by the full
        /// IBAN.
        /// </summary>
        private List<CustomIbanDisplay> _customIbanDisplay = new List<CustomIbanDisplay>();

        private EPaymentsWizardValidationDto _modelToSubmit = new EPaymentsWizardValidationDto();
        private Dictionary<string, string[]> _formValidationErrors = new ();
        private Dictionary<string, string> _userInputList = new ();

        //Label
        private string _selectedIban = string.Empty;

        /// <summary>
        /// Switches to the close label once NextWizard reaches step 5 and back to the next label on
        /// steps 2 to 4.
        /// </summary>
        private string _nextButtonText = LocalResources.sNextButton;

        /// <summary>
        /// One-based step index; NextWizard never lets it go above 5.
        /// </summary>
        private int _currentStep = 1;

        private string _title = string.Empty;
        private string _subTitle = string.Empty;
        private string _debtOrganizationIcon = string.Empty;

        private string _organizationSearchName = string.Empty;

        private bool _firstRender = true;
        private bool _recalculateCommsion = true;
        private string _step3FormatedAmount = string.Empty;

        private string RfCode { get; set; } = string.Empty;

        private string _organizationId = string.Empty;
        private string _commissionValue = string.Empty;

        private List<ExtraInputFieldsResponseDto> _extraInputs = new List<ExtraInputFieldsResponseDto>();

        private Dictionary<string, InputEdit> _inputEditComponents = new Dictionary<string, InputEdit>();

        private PaymentForOtpResponseDto _otpResponse = new PaymentForOtpResponseDto();

        /// <summary>
        /// Six OTP code fields, one per box; the countdown callback keeps the step 4 next button
        /// disabled while the assembled code contains a space.
        /// </summary>
        private string _code_1 = string.Empty;
        private string _code_2 = string.Empty;
        private string _code_3 = string.Empty;
        private string _code_4 = string.Empty;
        private string _code_5 = string.Empty;
        private string _code_6 = string.Empty;

        private string _epsilonPayUserException = string.Empty;

        private string _paymentDtlsOrganizationName = string.Empty;
        private string _paymentDtlsClearanceRef = string.Empty;
        private string _paymentDtlsRef = string.Empty;

        /// <summary>
        /// From the debts dialog in Step1
        /// </summary>
        public string InitialAmount { get;set; } = string.Empty;

        /// <summary>
        /// From the debts dialog in Step1
        /// </summary>
        public string InitialName {get;set;} = string.Empty;

        private bool _isStep2ContentLoading = true;

        private bool _isStep3ContentLoading = true;

        private bool _isStep5ContentLoading = true;

        #region InputEdit
        /// <summary>
        /// RF code
        /// </summary>
        private string _rfPart1 = string.Empty;
        private string _rfPart2 = string.Empty;
        private string _rfPart3 = string.Empty;

        #endregion
        [Inject]
        private TenantStateService TenantStateService { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IKTTheme KTTheme { get; set; }

        //Regex used for the creditorReference
        static readonly Regex regex = new Regex("^.{1,30}$");
        /// <summary>
        /// Fetches the user's accounts and adds one display entry per account that has an IBAN.
        /// Each entry gets the alias (or an empty string) and a masked sub-value. An IBAN ending in
        /// 6789 with balance 1234.5 gives "**6789 - 1,234.50 €" under an English culture. An IBAN
        /// shorter than four characters makes Substring throw.
        /// </summary>
        private async Task InitializeIbanDtlsList()
        {
            _ibanDtlsList = await PaymentService.GetUserBankAccounts();

            if (_ibanDtlsList?.Any() == true)
            {
                foreach (var iban in _ibanDtlsList)
                {
                    if (iban != null && !string.IsNullOrEmpty(iban.Iban))
                    {
                        var lastFourDigits = iban.Iban.Substring(iban.Iban.Length - 4);

                        _customIbanDisplay.Add(new CustomIbanDisplay
                        {
                            Key = iban.Iban,
                            Value = iban.Alias ?? "",
                            SubValue = $"**{lastFourDigits} - {iban.AvailableBalance.ToString($"N{2}")} €"
                        });
                    }
                }
                // Re-renders through InvokeAsync so the freshly added entries appear after the
                // awaited call.
                await InvokeAsync(StateHasChanged);
            }
            else
            {
                // A null or empty account list is an error rather than an empty picker.
                throw new Exception(LocalResources.sEpsilonPayNoIbanAccounts);
            }
        }

        /// <summary>
        /// Looks up the completed payment by the OTP response's InstrId, the client name and the
        /// installment id. If the service returns null, no field changes.
        /// </summary>
        private async Task GetPaymentDetails()
        {
            var result = await PaymentService.GetPaymentDetails(_otpResponse?.InstrId, ClientName, _debtInstallmentId);
            if (result != null)
            {
                _paymentDtlsOrganizationName = result.OrganizationName;
                _paymentDtlsClearanceRef = result.ClearanceRef;
                _paymentDtlsRef = result.PaymentRef;
                _paymentDtlsAmount = result.Amount;
                // Adds the commission to the paid amount for the total label; for example, 100
                // plus 1.5 gives "101.50 €".
                var totalAmount = result.Amount + _commission;
                _totalAmountValue = $"{totalAmount.ToString("N2")} €";
                // A missing transaction date leaves the label null instead of formatting a default
                // date.
                _paymentDtlsTransactionDate = result?.TransactionDate.HasValue == true ? result.TransactionDate.Value.ToString("dd/MM/yyyy") : null;
                _receipt = new EPaymentReceiptDto
                {
                    CustomerName = ClientName,
                    Description = _paymentDtlsOrganizationName,
                    DebtorIBan = _selectedIban,
                    PaymentRef = _paymentDtlsRef,
                    TransactionDate = result?.TransactionDate.HasValue == true ? result.TransactionDate.Value : null,
                    Amount = _paymentDtlsAmount,
                    CommissionAmount = _commission,
                    ClearanceRef = _paymentDtlsClearanceRef
                };
            }
        }

        #region Next and previous button actions
        /// <summary>
        /// Moves the step forward first, then runs that step's work. The step counter is restored
        /// to its previous value when a step throws, unless the payment went through, and the finally
        /// block still re-enables the buttons and re-renders.
        /// </summary>
        private async Task NextWizard()
        {
            // Kept so a failed step can be undone after the counter has already moved.
            var previousStep = _currentStep;
            try
            {
                // Incremented before dispatch, so each check below sees the step being entered,
                // not the one being left.
                _currentStep += 1;
                if (_currentStep == 2)
                {
                    await Step2WizardFunctionality();
                }
                if(_currentStep == 3)
                {
                    var result = await Step3WizardFunctionality();
                    if (!result)
                    {
                        // A false result from step 3 leaves the wizard on step 3 without touching
                        // the button label; the finally block still runs.
                        return;
                    }    
                }
                if(_currentStep == 4)
                {
                    await Step4WizardFunctionality();
                }
                if(_currentStep == 5)
                {
                    await Step5WizardFunctionality();
                }
                // Pins the counter at 5 and shows the close label, returning early so the
                // next-button label below is not restored.
                if(_currentStep >= 5)
                {
                    _currentStep = 5;
                    _nextButtonText = LocalResources.sClose;
                    return;
                }        

                _nextButtonText = LocalResources.sNextButton;
            }
            catch (WrongOtpException ex)
            {
                // A wrong OTP returns to the previous step with a non-closing message, so the user
                // can re-enter the code.
                _currentStep = previousStep;
                await SW.ShowConfirmation(ex.Message, GlobalResources.sError, cancelButtonPressed: false, iconColored: false, modal: false, confirmButtonText: GlobalResources.sOk);
            }
            catch(Exception ex)
            {
                // Any other failure is marked as unexpected. The dialog closes unless the
                // confirmation is dismissed. A payment that went through stays on its last step.
                if (!_isSuccessfulPayment)
                    _currentStep = previousStep;
                // Flags the failure before the prompt; the counter was rolled back above only when
                // no payment had succeeded.
                _hasUnexpectedException = true;
                var confirmation = await SW.ShowConfirmation(ex.Message, GlobalResources.sError, true, true, false, GlobalResources.sOk);
                // Hides the whole dialog unless the user dismissed the error prompt.
                if (!confirmation.IsDismissed)
                {
                    await _debtPaymentsWizardDialog.Hide();
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the buttons never stay
                // disabled after a step.
                await EnableButtonsAndInputs();
                await InvokeAsync(StateHasChanged);
            }
        }

        #endregion

        /// <summary>
        /// Starting value of the countdown, replaced on every tick.
        /// </summary>
        protected TimeSpan TimeLeft { get; set; } = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Manages the countdown
        /// </summary>
        private async void OverTimeAndOnTickCallback(TimeSpan timeLeft)
        {
            // Stores the remaining time and re-renders so the countdown display follows the timer.
            TimeLeft = timeLeft;
            await InvokeAsync(StateHasChanged);
            // Once time reaches zero, the button is left in whatever state the last tick set.
            if(TimeLeft.TotalSeconds > 0) { 
                // Enables the step 4 next button only when the code taken from the six inputs
                // contains no space.
                _nextBtnStep4.Enabled = !GetOtpCodeFromUserInput().Contains(" ");
            }
        }
    }
}
