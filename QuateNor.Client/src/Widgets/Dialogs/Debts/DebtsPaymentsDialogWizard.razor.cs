/*
 * Runs a multi-step dialog that pays a debt through an external payment service, from checking the
 * user and bank accounts through a one-time code to a receipt. Show resets all state with
 * ClearDataOnClose, fills the amount, name and payment code from the debt, and hands over to
 * PrepareForPayment. IncreaseStep then moves the wizard forward: step 2 resolves the organization
 * and its extra fields, step 3 validates input and checks commission against the account balance,
 * step 4 starts a timer and requests the code, and step 5 executes the payment. Validation errors
 * from the property setters and change handlers collect in the shared _formValidationErrors
 * dictionary, which decides whether step 3 may proceed.
 */
using Common.Libs;
using Common.Libs.Consts;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Common.Shared.AccServices.Enums;
using Common.Shared.AccServices.Enums.Debt;
using Metronic;
using Metronic.Components;
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using Metronic.Keenthemes.Libs;
using Metronic.Services;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using QuateNor.Client.Services;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Resources;
using static System.Net.Mime.MediaTypeNames;

namespace QuateNor.Client.Widgets.Dialogs.Debts
{
    public partial class DebtsPaymentsDialogWizard : KTComponent, IDisposable
    {
        private const string EpsilonPayLoginUrl = "https://payments.example/login";
        private const string LearnMoreUrl = "https://payments-info.example/";
        private const string BuyModuleUrl = "https://account.example/";
        private const string BuyBetaModuleUrl = "https://beta-account.example/";

        [Inject]
        private IEPaymentService PaymentService { get; set; }
        [Inject]
        private TenantStateService TenantState { get; set; }
        [Inject]
        private Metronic.Services.Interfaces.ISweetAlertService SW { get; set; }
        [Inject]
        private Metronic.Services.WizardTimer Timer { get; set; }
        [Inject]
        private Metronic.Services.Interfaces.IToastService Toast { get; set; }

        private Dialog _debtPaymentsWizardDialog;
        private Button _nextBtn;
        private Button _nextBtnStep4;
        private Button _backBtn;
        private Button _closeBtn;

        //Step 1 inputs
        private InputEdit _clientNameInput;
        /// <summary>
        /// Step 1 input holding the payment code, which Show fills from the debt.
        /// </summary>
        private InputEdit _rfCodeInput;
        private InputEdit _amountInput;

        //Step 2 inputs
        private Select2<CustomIbanDisplay> _select2Iban;
        /// <summary>
        /// Step 2 account picker; an empty selection adds a required error under the "IbanList" key
        /// in OnIbanChange.
        /// </summary>
        private bool _isSelect2Disabled;

        //Step 3
        private bool _isUserActivatedAndValidated;
        /// <summary>
        /// Commission fetched in CalculateCommission; it is added to the amount both for the
        /// balance check in step 3 and for the receipt total.
        /// </summary>
        private decimal _commission;

        //Step 4
        private InputEdit _in1;
        private InputEdit _in2;
        private InputEdit _in3;
        private InputEdit _in4;
        private InputEdit _in5;
        private InputEdit _in6;

        //Step 5
        private decimal _paymentDtlsAmount;
        private string _totalAmountValue;
        private string _paymentDtlsTransactionDate;
        private decimal _ibanAccountBalance;
        private bool _closeButtonEnabled;
        private ExecutePaymentResponseDto _executePaymentResponse;
        /// <summary>
        /// Kept from Show and handed back through OnSuccess when the dialog closes after a paid
        /// debt.
        /// </summary>
        private Guid _debtInstallmentId;
        private bool _needActionForModule;
        /// <summary>
        /// Raised when the user has no bank accounts, in CreateIbanAccountList.
        /// </summary>
        private bool _needActionForEpsilonPay;
        private bool _needCredentialsForEpsilonPay;
        private bool _hasUnexpectedException;
        private bool _isSpinnerLoading;
        private EPaymentReceiptDto _receipt;
        /// <summary>
        /// Set once the payment call returns a response; it decides whether OnSuccess fires on
        /// close and whether a failure may send the user back to the code step.
        /// </summary>
        private bool _isSuccessfulPayment;

        /// <summary>
        /// Receives the installment id and the paid amount, parsed from Amount, after a successful
        /// payment is closed.
        /// </summary>
        [Parameter] public EventCallback<(Guid key, decimal value)> OnSuccess { get; set; }

        /// <summary>
        /// Chosen after each render from the browser's application culture, and read by the Amount
        /// setter to pick the number format.
        /// </summary>
        private CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Reading and writing goes through _modelToSubmit; the setter also revalidates the name on
        /// every write.
        /// </summary>
        private string ClientName
        {
            get { return _modelToSubmit.ClientName; }
            set
            {
                // The old error is dropped first so that at most one message, required or invalid
                // format, is stored per write.
                _formValidationErrors.Remove("ClientName");
                // A new or changed name marks step 3 as needing reload; writing the same value
                // leaves the loaded content as it is.
                if (string.IsNullOrEmpty(_modelToSubmit.ClientName) ||
                    !_modelToSubmit.ClientName.Equals(value))
                {
                    _isStep3ContentLoading = true;
                }
                else
                {
                    _isStep3ContentLoading = false;
                }
                _modelToSubmit.ClientName = value;
                if (string.IsNullOrEmpty(_modelToSubmit.ClientName) &&
                    !_formValidationErrors.ContainsKey("ClientName"))
                {
                    _formValidationErrors.Add("ClientName", new string[] { QuateNor.Shared.Resources.LocalResources.sIsRequired });
                }
                // The format check only runs on a non-empty name, so an empty name reports
                // "required" and not an invalid format.
                if (!string.IsNullOrEmpty(_modelToSubmit.ClientName) &&
                    !regex.IsMatch(_modelToSubmit.ClientName) &&
                    !_formValidationErrors.ContainsKey("ClientName"))
                {
                    _formValidationErrors.Add("ClientName", new string[] { QuateNor.Shared.Resources.LocalResources.sClientNameOutOfRange });
                }
            }
        }

        private string Amount
        {
            get { return _modelToSubmit.Amount; }
            // Validates the amount against the culture's number format, marks commission for
            // recalculation when it changes, and builds the step 3 display text.
            set
            {
                Regex expression;
                // Greek uses '.' for thousands and ',' for decimals, so "1.234,56" passes there,
                // while other cultures accept "1,234.56"; both forbid two separators in a row and
                // a trailing separator, and allow at most two decimals.
                if (CurrentCulture.TwoLetterISOLanguageName.Equals("el",
                        StringComparison.OrdinalIgnoreCase))
                {
                    expression = new Regex(@"^(?!.*(?:[.,]{2}|[.,]$))(?:\d{1,3}(?:\.\d{3})*|\d+)(?:,\d{1,2})?$");
                }
                else
                {
                    expression = new Regex(@"^(?!.*(?:[.,]{2}|[.,]$))(?:\d{1,3}(?:,\d{3})*|\d+)(?:\.\d{1,2})?$");
                }
                _formValidationErrors.Remove("Amount");
                // While _firstRender is set, commission is recalculated even if the value is
                // unchanged. ClearDataOnClose sets it after resetting Amount, so the first amount
                // that Show writes always triggers a fetch.
                if (_modelToSubmit.Amount == null ||
                    !_modelToSubmit.Amount.Equals(value) ||
                    _firstRender)
                {
                    _recalculateCommsion = true;
                    _isStep3ContentLoading = true;
                }
                else
                {
                    _recalculateCommsion = false;
                    _isStep3ContentLoading = false;
                }
                _modelToSubmit.Amount = value;

                // decimal.TryParse without a provider uses the thread's current culture, not
                // CurrentCulture; text it cannot parse is shown as typed with the euro sign added.
                if (decimal.TryParse(value, out decimal result))
                {
                    _step3FormatedAmount = result.ToString("N2") + " €";
                }
                else
                {
                    _step3FormatedAmount = value + " €";
                }

                if (string.IsNullOrEmpty(_modelToSubmit.Amount) &&
                    !_formValidationErrors.ContainsKey("Amount"))
                {
                    _formValidationErrors.Add("Amount", new string[] { QuateNor.Shared.Resources.LocalResources.sIsRequired });
                }

                if (!string.IsNullOrEmpty(_modelToSubmit.Amount) &&
                    !expression.IsMatch(_modelToSubmit.Amount) &&
                    !_formValidationErrors.ContainsKey("Amount"))
                {
                    _formValidationErrors.Add("Amount", new string[] { QuateNor.Shared.Resources.LocalResources.sInvalidAmount });
                }
            }
        }

        private Double Percentage
        {
            // Maps the time left onto 0–100 over two minutes: 1 minute 30 seconds left gives 100 ×
            // 1.5 / 2 = 75. Math.Max keeps it from going negative once time runs out.
            get
            {
                return Math.Max(Math.Round(100d * TimeLeft.TotalMinutes / 2d, 0),0);
            }
        }

        private async void Handler_OnTimerChanged(TimeSpan timeLeft)
        {
            StateHasChanged();
            // When the countdown reaches zero, the pending code is dropped, the wizard jumps to
            // step 6 with closing allowed, and the dialog is hidden.
            if (Percentage.Equals(0d))
            {
                _closeButtonEnabled = true;
                _currentStep = 6;
                _otpResponse = null;
                await _debtPaymentsWizardDialog.Hide();
            }
        }

        /// <summary>
        /// Queries the browser on every render, so a culture change there takes effect on the next
        /// render; with no value it falls back to Greek.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            string apllicationCulture = await JS.InvokeAsync<string>("applicationCulture.get");
            if (apllicationCulture != null)
            {
                CurrentCulture = new System.Globalization.CultureInfo(apllicationCulture);
            }
            else
            {
                CurrentCulture = Common.Libs.Consts.Languages.Greek.Culture;
            }
        }

        /// <summary>
        /// Entry point from the debts list: it resets the wizard, works out which organization to
        /// search for and fills the inputs from the debt.
        /// </summary>
        public async Task Show(DebtType debtType, string debtDescription, decimal amount, string rfCode, Guid debtInstallmentId)
        {
            await ClearDataOnClose();
            if (debtType.Equals(DebtType.AadeCurrent) &&
                !string.IsNullOrEmpty(rfCode))
            {
                // Spaces are removed and one is inserted after the third character, so "RF 12 34"
                // becomes "RF1 234"; codes shorter than three characters are kept as they are.
                string cleanedRfCode = rfCode.Replace(" ", "");

                if (cleanedRfCode.Length >= 3)
                {
                    RfCode = cleanedRfCode[..3] + " " + cleanedRfCode[3..];
                }
                else
                {
                    RfCode = cleanedRfCode;
                }
                _organizationSearchName = RfCode;
            }
            else
            {
                // Tax and fines debts search by fixed organization names rather than by the code;
                // other debt types leave the search name unchanged.
                if (debtType.Equals(DebtType.TaxationDebt))
                {
                    _organizationSearchName = "ΒΕΒΑΙΩΜΕΝΕΣ ΣΤΙΣ Δ.Ο.Υ. ΟΦΕΙΛΕΣ";
                }
                else if (debtType.Equals(DebtType.FinesDebt))
                {
                    _organizationSearchName = "ΦΟΡΕΑΣ ΣΗΜΑΤΟΔΟΤΗΣΗΣ";
                }
            }

            // The initial values are stored before the inputs are set, so CancelForm only asks for
            // confirmation after the user edits them.
            InitialAmount = amount.ToString();
            Amount = amount.ToString();
            InitialName = debtDescription;
            ClientName = debtDescription;
            _debtInstallmentId = debtInstallmentId;
            // PrepareForPayment opens the dialog, checks the user and the accounts (step 1 shows what
            // is missing) and moves on to step 2.
            await PrepareForPayment(rfCode, debtInstallmentId, debtType, amount, debtDescription);
        }

        ///<summary>
        ///Execute an api call in order to check if the user is activated and validated.
        ///</summary>
        private async Task GetEpsilonPayUserStatus()
        {
            // Inputs stay disabled while the status request runs; closing is left disabled
            // afterwards.
            await DisableButtonsAndInputs();
            _closeButtonEnabled = false;
            _isUserActivatedAndValidated = await PaymentService.GetEpsilonPayUserStatus();

            await EnableButtonsAndInputs();
        }

        /// <summary>
        /// An empty choice adds a required error but keeps the previous selection in _slctedIban
        /// and _selectedIban. Any call marks step 3 for reload.
        /// </summary>
        private Task OnIbanChange(CustomIbanDisplay selectedValue)
        {
            if (selectedValue == null || string.IsNullOrEmpty(selectedValue.Key))
            {
                if (!_formValidationErrors.ContainsKey("IbanList"))
                {
                    _formValidationErrors.Add("IbanList", new string[] { QuateNor.Shared.Resources.LocalResources.sIsRequired });
                }
            }
            else
            {
                _formValidationErrors.Remove("IbanList");
                _slctedIban = selectedValue;
                _selectedIban = selectedValue.Key;
            }

            _isStep3ContentLoading = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds the extra-field values from the payment code before step 2 is shown, ordered by
        /// field description.
        /// </summary>
        private async Task AssignValuesToExtraInputFields()
        {
            _userInputList.Clear();
            if (_extraInputs?.Any() == true)
            {
                // For the tax-debt organization the code arrives split into three parts, which go
                // to the tax id, payment code and auxiliary code fields. Only the tax id also goes
                // through OnExtraInputFieldChanged, so only it updates the validation errors.
                if (_organizationSearchName.Equals("ΒΕΒΑΙΩΜΕΝΕΣ ΣΤΙΣ Δ.Ο.Υ. ΟΦΕΙΛΕΣ", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var extraField in _extraInputs.OrderBy(x => x.Description))
                    {
                        if (extraField != null && !string.IsNullOrEmpty(extraField.Name))
                        {
                            if (extraField.Name.Equals("DEBTOR_TAX_ID", StringComparison.OrdinalIgnoreCase))
                            {
                                await OnExtraInputFieldChanged(extraField.Name, _rfPart1);
                                _userInputList[extraField.Name] = _rfPart1;
                            }
                            if (extraField.Name.Equals("PAYMENT_CODE", StringComparison.OrdinalIgnoreCase))
                            {
                                _userInputList[extraField.Name] = _rfPart2;
                            }
                            if (extraField.Name.Equals("AUX_PAYMENT_CODE", StringComparison.OrdinalIgnoreCase))
                            {
                                _userInputList[extraField.Name] = _rfPart3;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var extraField in _extraInputs.OrderBy(x => x.Description))
                    {
                        if (extraField != null && !string.IsNullOrEmpty(extraField.Name))
                        {
                            // Every other organization gets the whole code, with spaces removed,
                            // in its PAYMENT_CODE field; other extra fields stay empty until the
                            // user fills them.
                            if (extraField.Name.Equals("PAYMENT_CODE", StringComparison.OrdinalIgnoreCase))
                            {
                                _userInputList[extraField.Name] = RfCode.Replace(" ", "");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts or overwrites the value, turning null into an empty string, and keeps the
        /// field's required error in line with it.
        /// </summary>
        private Task OnExtraInputFieldChanged(string name, object value)
        {
            if (_userInputList.ContainsKey(name))
            {
                _userInputList[name] = value?.ToString() ?? "";
            }
            else
            {
                _userInputList.Add(name, value?.ToString() ?? "");
            }
            _isStep3ContentLoading = true;

            // A customer-name extra field is mirrored into ClientName, so the name setter's
            // validation and change tracking run as well.
            if (name.Equals("CUSTOMER_NAME", StringComparison.OrdinalIgnoreCase))
            {
                ClientName = value?.ToString() ?? "";
            }

            if (string.IsNullOrEmpty(value?.ToString()))
            {
                if (!_formValidationErrors.ContainsKey(name))
                {
                    _formValidationErrors.Add(name, new string[] { QuateNor.Shared.Resources.LocalResources.sIsRequired });
                }
            }
            else
            {
                _formValidationErrors.Remove(name);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// CLear's the data of the wizard.
        /// </summary>
        private async Task ClearDataOnClose()
        {
            // Resets every step's state so a reopened dialog starts at step 1 with nothing left
            // from the previous payment.
            _currentStep = 1;
            _modelToSubmit = new EPaymentsWizardValidationDto();
            _extraInputs = new List<ExtraInputFieldsResponseDto>();
            _isUserActivatedAndValidated = false;
            _userInputList.Clear();
            _inputEditComponents.Clear();
            _customIbanDisplay?.Clear();
            _ibanDtlsList?.Clear();
            _commission = new decimal();
            _commissionValue = String.Empty;
            _totalAmountValue = String.Empty;
            _epsilonPayUserException = String.Empty;
            // These setters add "required" errors for the empty values; the dictionary is cleared
            // at the end of this method, so those errors do not stay.
            Amount = String.Empty;
            ClientName = String.Empty;
            RfCode = String.Empty;
            _slctedIban = null;
            _selectedIban =  null;
            _isStep2ContentLoading = true;
            _isStep3ContentLoading = true;
            _isStep5ContentLoading = true;
            _closeButtonEnabled = false;
            _title = string.Empty;
            _subTitle = string.Empty;

            if (_select2Iban is not null)
            {
                await _select2Iban.ClearSelectedItems();
            }
            
            // Set after Amount is reset, so the next Amount write counts as first and forces a
            // commission fetch.
            _firstRender = true;
            _recalculateCommsion = true;
            _needActionForModule = false;
            _needActionForEpsilonPay = false;
            _needCredentialsForEpsilonPay = false;
            InitialAmount = String.Empty;
            InitialName = String.Empty;
            _hasUnexpectedException = false;
            ClearOtpInputs();
            // Stops any running code countdown so it cannot hide a newly opened dialog.
            Timer.ClearSessionTimer();

            _formValidationErrors.Clear();
            _formValidationErrors = new Dictionary<string, string[]>();
            _isSuccessfulPayment = false;
        }

        /// <summary>
        /// Returns false only when the user dismisses the confirmation. It asks before step 5 when
        /// there was no unexpected error and the user either picked among several accounts or
        /// changed the amount or name.
        /// </summary>
        private async Task<bool> CancelForm()
        {
            if (_currentStep < 5 &&
                !_hasUnexpectedException &&
                ((_ibanDtlsList?.Any() == true &&
                _ibanDtlsList.Count > 1 &&
                !string.IsNullOrEmpty(_selectedIban)) ||
                InitialAmount?.Equals(Amount) == false ||
                InitialName?.Equals(ClientName) == false))
            {
                SweetAlertResult confirmationResult = await SW.ShowConfirmation(QuateNor.Shared.Resources.LocalResources.sEpsilonPayDialogOnCloseQuestion, null, true, true, true,
                    Common.Localization.GlobalResources.sOk, Common.Localization.GlobalResources.sCancel, null);
                if (confirmationResult.IsDismissed)
                {
                    return false;
                }
            }

            // The success callback is started without waiting for it, using the amount as
            // currently entered.
            if (OnSuccess.HasDelegate && _isSuccessfulPayment)
            {
                _ = OnSuccess.InvokeAsync((_debtInstallmentId, decimal.Parse(Amount)));
            }
            return true;

        }

        private async Task OnButtonClose()
        {
            if (await CancelForm())
            {
                await _debtPaymentsWizardDialog.Hide();
            }
        }

        /// <summary>
        /// Each step's work runs before the counter moves; steps 3 and 5 may reset _currentStep
        /// themselves to send the user back.
        /// </summary>
        private async Task IncreaseStep()
        {
            switch (_currentStep)
            {
                case 1:
                    // An unverified user stays on step 1 with the module prompt shown, and focus
                    // returns to the next button.
                    if (!_isUserActivatedAndValidated)
                    {
                        _needActionForModule = true;
                        if (_currentStep != 3)
                        {
                            await _nextBtn.SetFocus(true);
                        }
                    }
                    else
                    {
                        await Step2WizardFunctionality();
                        _currentStep++;
                    }

                    break;
                case 2:
                    await Step2WizardFunctionality();
                    _currentStep++;
                    break;
                case 3:
                    if (await Step3WizardFunctionality())
                    {
                        _currentStep++;
                    }
                    
                    break;
                case 4:
                    await Step4WizardFunctionality();
                    await _nextBtnStep4.SetFocus(true);
                    _currentStep++;
                    break;
                case 5:
                    await Step5WizardFunctionality();
                    _currentStep++;
                    break;
                case 6:
                    _currentStep++;
                    await _closeBtn.SetFocus(true);
                    break;
            }
        }

        /// <summary>
        /// Order matters here: the default account is selected first, the organization id is then
        /// needed to load the extra fields, and those fields must exist before values are assigned
        /// to them.
        /// </summary>
        private async Task Step2WizardFunctionality()
        {
            try
            {
                await DisableButtonsAndInputs();
                    await DefaultIbanAccountSelection();
                    await FindOrganizationId();
                    await GetExtraInputFields();
                    await AssignValuesToExtraInputFields();
                    _isStep2ContentLoading = false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // The loading flag is cleared even on failure, so the step does not stay stuck in
                // its loading state.
                _isStep2ContentLoading = false;
            }
        }

        private async Task<bool> Step3WizardFunctionality()
        {
            try
            {
                await DisableButtonsAndInputs();
                // Runs every step 2 input back through its validator, so untouched empty fields
                // also get their required errors before the check below.
                await OnIbanChange(_slctedIban);
                if (_inputEditComponents?.Any() == true)
                {
                    foreach (var entry in _inputEditComponents)
                    {
                        string value = entry.Value.Value;
                        await OnExtraInputFieldChanged(entry.Key, value);
                    }
                }

                // Any validation error sends the user back to step 2, and the counter does not
                // advance.
                if (_formValidationErrors?.Any() == true)
                {
                    _currentStep = 2;
                    return false;
                }
                else
                {
                    await CalculateCommission();
                    await FindSelectedIbanAccountBalance();

                    // Blocks the payment unless the balance is strictly greater than amount plus
                    // commission: with amount 100, commission 1.50 and balance 101.50 the user is
                    // returned to step 2 with a warning.
                    if (!string.IsNullOrEmpty(Amount) &&
                        decimal.Parse(Amount) + _commission >= _ibanAccountBalance)
                    {
                        _currentStep = 2;
                        await SW.ShowAlertWarning(QuateNor.Shared.Resources.LocalResources.sInsufficientAccountBalanceText, QuateNor.Shared.Resources.LocalResources.sInsufficientAccountBalanceTitle);
                        return false;
                    }
                    _isStep3ContentLoading = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Detaches the callback from the old timer before replacing it, so only the new countdown
        /// reaches this component; it then restarts the countdown and requests a fresh code.
        /// </summary>
        private async Task Step4WizardFunctionality()
        {
            Timer.ClearSessionTimer();
            Timer.OnTimerChanged -= OverTimeAndOnTickCallback;
            Timer = new();
            Timer.ResetSessionTimer();
            Timer.OnTimerChanged += OverTimeAndOnTickCallback;
            await OtpSend();
        }

        /// <summary>
        /// Executes the payment with the entered code and the instruction id from OtpSend, so a
        /// code must have been requested first.
        /// </summary>
        private async Task Step5WizardFunctionality()
        {
            try
            {
                _closeButtonEnabled = false;
                var otpCode = GetOtpCodeFromUserInput();

                _executePaymentResponse = await PaymentService.ExecutePayment(new ExecutePaymentRequestDto
                {
                    OrganizationId = _organizationId,
                    Amount = decimal.Parse(Amount),
                    Phone = "666",
                    Iban = _selectedIban,
                    Name = ClientName,
                    InputFields = _userInputList,
                    TanNumber = otpCode,
                    InstrId = _otpResponse.InstrId
                });
                // A non-null response counts as paid; from then on, failures in the follow-up
                // calls no longer send the user back to the code step.
                if (_executePaymentResponse is not null)
                {
                    _isSuccessfulPayment = true;
                    await GetPaymentDetails();
                }
                _isStep5ContentLoading = false;
            }
            catch(LockedOtpAccountException ex)
            {
                await SW.ShowAlertWarning(ex.Message, Common.Localization.GlobalResources.sError);
                await _debtPaymentsWizardDialog.Hide();
            }
            catch (WrongOtpException ex)
            {
                ClearOtpInputs();
                _currentStep = 4;
                throw;
            }
            catch (Exception ex)
            {
                // Only a payment that did not go through goes back to the code; a paid one is not offered again.
                if (!_isSuccessfulPayment)
                {
                    ClearOtpInputs();
                    _currentStep = 4;
                }
                throw;
            }
            finally
            {
                // Closing is allowed again whatever the outcome.
                _closeButtonEnabled = true;
            }
        }

        /// <summary>
        /// Creation of Iban Account List for the choices of the user
        /// </summary>
        private async Task CreateIbanAccountList()
        {
            _customIbanDisplay = new List<CustomIbanDisplay>();
            _ibanDtlsList = await PaymentService.GetUserIbanList();
            if (_ibanDtlsList?.Any() == true)
            {
                foreach (var ibanAcc in _ibanDtlsList)
                {
                    string outputHtml1 = $"{ibanAcc.Description} - {ibanAcc.Iban} - {ibanAcc.BankName} - {ibanAcc.AccountBalance} {ibanAcc.Currency}";

                    _customIbanDisplay.Add(new CustomIbanDisplay { Key = ibanAcc.Iban, Value = outputHtml1, SubValue = $"Υπόλοιπο:{ibanAcc.AvailableBalance}{ibanAcc.Currency}" });
                    StateHasChanged();
                }
            }
            else
            {
                // With no accounts, the prompt to set up the payment service is raised instead.
                _needActionForEpsilonPay = true;
            }
        }

        /// <summary>
        /// Select automatically the Iban account in cases when there is only one Iban found in the list
        /// </summary>
        private async Task DefaultIbanAccountSelection()
        {
            // Automatic selection happens only when exactly one account exists; the picker is
            // updated and OnIbanChange runs, so the same validation applies as for a manual
            // choice.
            if (_customIbanDisplay?.Any() == true && _customIbanDisplay.Count == 1)
            {
                var firstIbanAcount = _customIbanDisplay.FirstOrDefault();

                if (_select2Iban is not null)
                {
                    await _select2Iban.SetSelectedItems(new string[] { firstIbanAcount.Key });
                    await OnIbanChange(firstIbanAcount);
                }
            }
        }

        /// <summary>
        /// Call the payment api in order to find and retrieve the relevant organization id
        /// </summary>
        private async Task FindOrganizationId()
        {
            // Takes the first matching organization; if there is no match or its id is empty, it
            // throws a localized error, which stops step 2.
            List<OrganizationByNameResponseDto> result = await PaymentService.GetOrganizationByName(_organizationSearchName);
            if (result?.Any() == true)
            {
                if (!string.IsNullOrEmpty(result.First()?.Id))
                {
                    _organizationId = result.First()?.Id;
                }
                else
                {
                    throw new Exception(QuateNor.Shared.Resources.LocalResources.sEpsilonPayFailedToFindOrganizationId);
                }
            }
            else
            {
                throw new Exception(QuateNor.Shared.Resources.LocalResources.sEpsilonPayFailedToFindOrganizationId);
            }
        }

        /// <summary>
        /// Make an api call to the payment service in order to retrieve the required extra input fields.
        /// </summary>
        private async Task GetExtraInputFields()
        {
            _extraInputs = await PaymentService.GetPaymentExtraInputFields(_organizationId);
        }

        /// <summary>
        /// Make an api call to the payment service in order to calculate the payment's commision if exist.
        /// </summary>
        private async Task CalculateCommission()
        {
            // Clearing _firstRender here means later calls only fetch a new commission after the
            // amount has actually changed.
            _firstRender = false;
            if (_recalculateCommsion)
            {
                _commission = await PaymentService.GetCommission(_organizationId, Amount);
                _commissionValue = _commission.ToString("N2") + " €";
                _recalculateCommsion = false;
            }
        }

        /// <summary>
        /// Make an api call to the payment service in order to initiate for the first time the payment.
        /// As a result, the user will recieve an otp verification code.
        /// </summary>
        private async Task OtpSend()
        {
            try
            {
                // The step 4 next button is disabled when the code is requested. Focus on the
                // first code box is started in the background, so it does not wait for the
                // request.
                _nextBtnStep4.Enabled = false;
                _ = Task.Run(async () => { await _in1.Focus(); });
                // The response is kept in _otpResponse, whose InstrId ties the later payment call
                // to this request.
                _otpResponse = await PaymentService.ExecutePaymentForOtp(new PaymentForOtpRequestDto
                {
                    OrganizationId = _organizationId,
                    Amount = decimal.Parse(Amount),
                    Phone = "",
                    Iban = _selectedIban,
                    Name = ClientName,
                    InputFields = _userInputList
                });
            }
            catch(LockedOtpAccountException ex)
            {
                await SW.ShowAlertWarning(ex.Message, "Σφάλμα");
                await _debtPaymentsWizardDialog.Hide();
            }
            catch (WrongOtpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Make an api call to the payment service in order to resend the otp verification code
        /// </summary>
        private async Task OtpResendCode()
        {
            // Resending clears the entered digits and repeats the whole step 4 setup, including a
            // new timer.
            ClearOtpInputs();
            await Step4WizardFunctionality();
        }

        private async Task CreatePaymentDetails()
        {
            _epsilonPayUserException = String.Empty;
            _paymentDtlsAmount = _executePaymentResponse?.Amount ?? 0;
            // The total adds the commission to the amount the service reports, falling back to 0
            // when there is no response: 100 plus 1.50 is shown as "101.50 €" under an
            // invariant-style culture.
            _totalAmountValue = (_paymentDtlsAmount + _commission).ToString("N2") + " €";
            _paymentDtlsTransactionDate = _executePaymentResponse?.TransactionTimeStamp ?? String.Empty;
            _receipt = new EPaymentReceiptDto
            {
                TenantName = (await TenantState.TenantInfo).Title,
                Description = _organizationSearchName,
                Amount = decimal.Parse(Amount),
                ClientName = ClientName,
                TransactionDate = DateTimeOffset.TryParse(_paymentDtlsTransactionDate, out var dt) ? dt : null
            };
            await Task.CompletedTask;
        }

        private async Task DownloadReceipt()
        {
            if (_receipt != null)
            {
                // Does nothing before a payment has produced a receipt; the file is named from the
                // organization description and the date in dd-MM-yyyy form.
                await JS.InvokeVoidAsync("EpsPdfMakeComponent.download", EPaymentReceiptDto.GetDocDefinition(_receipt), $"{_receipt.Description}_{_receipt.TransactionDate?.ToString("dd-MM-yyyy")}.pdf");
            }
        }

        private async Task FindSelectedIbanAccountBalance()
        {
            if (_ibanDtlsList?.Any() == true)
            {
                // Matches the selected IBAN ignoring case and uses 0 when no account matches; with
                // an empty list the previous balance is kept.
                _ibanAccountBalance = _ibanDtlsList.Where(x => x.Iban.Equals(_selectedIban, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.AvailableBalance ?? 0;
            }

            await Task.CompletedTask;
        }
    }
}
