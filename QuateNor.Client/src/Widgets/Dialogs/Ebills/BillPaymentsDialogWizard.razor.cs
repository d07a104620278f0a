/*
 * Drives a multi-step dialog that pays a supplier bill from one of the user's bank accounts. It
 * loads the accounts, resolves the payee organization from the RF code or a name search, and
 * collects the organization's extra input fields. It then validates the form and the balance,
 * sends a one-time code and executes the payment with that code. Show seeds the amount, name and
 * RF code, and IncreaseStep advances the shared _currentStep counter through the StepN methods in
 * order, each relying on state left by the one before (organization id, selected IBAN, commission,
 * OTP response). Validation errors collect in _formValidationErrors through the property setters
 * and change handlers, and a successful payment is recorded and reported through OnSuccess when
 * the dialog is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Common.Libs.Consts;
using Common.Libs.Extensions;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Common.Shared.AccServices.Enums.Supplier;
using Metronic.Keenthemes.Libs;
using Metronic.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Client.Services;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Shared.Models.EPayments;
using QuateNor.Shared.Resources;
using Metronic.Components;
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using System.Globalization;
using System.Net.Http.Json;
using Common.Shared.AccServices;
using Common.Shared.AccServices.Enums.EPayments;
using Common.Shared.AccServices.Enums.EPayments.Extensions;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Common.Shared.AccServices.DataTransferObjects.Requests.BankAccounts;
using Common.Shared.AccServices.DataTransferObjects.Responses.BankAccounts;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Primitives;
using System.Linq.Expressions;
using System.Net.Http;
using Metronic.Services;

namespace QuateNor.Client.Widgets.Dialogs.Ebills;

public partial class BillPaymentsDialogWizard : KTComponent, IDisposable
{
    #region Fields

    private Dialog? _billPaymentsWizardDialog;
    private Button? _nextBtn;
    private Button? _nextBtnStep4;
    private Button? _backBtn;
    private Button? _closeBtn;

    private const string EpsilonPayLoginUrl = "https://paylogin.vendor.example/login";
    private const string LearnMoreUrl = "https://epsilonpay.eu/";
    private const string BuyModuleUrl = "https://myaccount.vendor.example/";
    private const string BuyBetaModuleUrl = "https://beta-myaccount.vendor.example/";

    private InputEdit? _clientNameInput;
    private InputEdit? _rfCodeInput;
    private InputEdit? _amountInput;
    /// <summary>
    /// Set once the service reports the current user as activated and validated; ClearDataOnClose
    /// sets it back to false.
    /// </summary>
    private bool _isSelect2Disabled;
    private bool _isUserActivatedAndValidated;
    private bool _isSuccessfulPayment;
    /// <summary>
    /// Last commission fetched for the current amount; CalculateCommission refreshes it only when
    /// the amount changed, and steps 3 and 5 add it to the amount.
    /// </summary>
    private decimal _commission;
    /// <summary>
    /// Response of the executed payment; its AllDetails feed both the receipt and the stored
    /// payment record.
    /// </summary>
    private ExecutePaymentResponseDto? _executePaymentResponse;

    //OTP Inputs
    private InputEdit? _in1;
    private InputEdit? _in2;
    private InputEdit? _in3;
    private InputEdit? _in4;
    private InputEdit? _in5;
    private InputEdit? _in6;

    //Step 5
    private decimal _paymentDtlsAmount;
    private string? _totalAmountValue;
    private string? _paymentDtlsTransactionDate;
    /// <summary>
    /// Available balance of the selected IBAN, or 0 when no account matches, as set by
    /// FindSelectedIbanAccountBalance.
    /// </summary>
    private decimal _ibanAccountBalance;

    private bool _closeButtonEnabled;
    /// <summary>
    /// Bill id passed to Show and handed back through OnSuccess after a successful payment.
    /// </summary>
    private Guid _supplierContractBillId;
    private SupplierCompany _supplierCompany;

    private bool _needActionForModule;
    private bool _needActionForEpsilonPay;
    private bool _needCredentialsForEpsilonPay;

    /// <summary>
    /// When true, CancelForm closes without asking for confirmation even before the final step.
    /// </summary>
    private bool _hasUnexpectedException;
    private bool _isSpinnerLoading;


    #endregion

    #region Injects

    [Inject] private IEPaymentService PaymentService { get; set; } = null!;
    [Inject] private ISweetAlertService? SW { get; set; }
    [Inject] private TenantStateService TenantState { get; set; } = null!;
    [Inject] private WizardTimer? Timer { get; set; }
    [Inject] private IToastService? Toast { get; set; }
    [Inject] private HttpClient Http { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// Raised from CancelForm only after a successful payment, with the bill id and the amount
    /// parsed from the Amount string.
    /// </summary>
    [Parameter] public EventCallback<(Guid contractBillId, decimal amount)> OnSuccess { get; set; }

    #endregion
    private EPaymentReceiptDto? _receipt;

    /// <summary>
    /// Set in OnAfterRenderAsync; the Amount setter reads it to choose the number format, so it
    /// must be set before Amount is assigned.
    /// </summary>
    private CultureInfo CurrentCulture { get; set; } = null!;

    private string ClientName
    {
        get => _modelToSubmit.ClientName;
        set
        {
            // The old error is dropped first so that only the checks below decide whether the
            // field is invalid now.
            _formValidationErrors.Remove("ClientName");

            // Marks step 3 for reloading whenever the name actually changes or was empty before.
            if (string.IsNullOrEmpty(_modelToSubmit.ClientName) || !_modelToSubmit.ClientName.Equals(value))
                _isStep3ContentLoading = true;
            else
                _isStep3ContentLoading = false;

            _modelToSubmit.ClientName = value;

            if (string.IsNullOrEmpty(_modelToSubmit.ClientName) && !_formValidationErrors.ContainsKey("ClientName"))
                _formValidationErrors.Add("ClientName", [LocalResources.sIsRequired]);
            if (!string.IsNullOrEmpty(_modelToSubmit.ClientName) && !regex.IsMatch(_modelToSubmit.ClientName) && !_formValidationErrors.ContainsKey("ClientName"))
                _formValidationErrors.Add("ClientName", [LocalResources.sClientNameOutOfRange]);
        }
    }

    private string Amount
    {
        get => _modelToSubmit.Amount;
        set
        {
            Regex amountRegex;

            // Greek uses '.' for thousands and ',' for decimals, and other cultures the reverse.
            // So "1.234,56" is valid under Greek and "1,234.56" elsewhere, while "12." or "1..2"
            // fail the lookahead because they end in a separator or repeat one, and a decimal part
            // may hold only one or two digits.
            if (CurrentCulture.TwoLetterISOLanguageName.Equals("el", StringComparison.OrdinalIgnoreCase))
                amountRegex = new Regex(@"^(?!.*(?:[.,]{2}|[.,]$))(?:\d{1,3}(?:\.\d{3})*|\d+)(?:,\d{1,2})?$");
            else
                amountRegex = new Regex(@"^(?!.*(?:[.,]{2}|[.,]$))(?:\d{1,3}(?:,\d{3})*|\d+)(?:\.\d{1,2})?$");

            _formValidationErrors.Remove("Amount");

            // A changed value, or the first assignment after a reset, flags the commission for
            // recalculation in CalculateCommission, so returning to step 3 with the same amount
            // reuses the stored commission.
            if (_modelToSubmit.Amount == null || !_modelToSubmit.Amount.Equals(value) || _firstRender)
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
            // The display text is parsed with the thread's default culture; text that does not
            // parse is shown as typed, still followed by the euro sign.
            if (decimal.TryParse(value, out decimal decimalValue))
                _step3FormatedAmount = decimalValue.ToString("N2") + " €";
            else
                _step3FormatedAmount = value + " €";


            if (string.IsNullOrEmpty(_modelToSubmit.Amount) && !_formValidationErrors.ContainsKey("Amount"))
                _formValidationErrors.Add("Amount", [LocalResources.sIsRequired]);
            if (!string.IsNullOrEmpty(_modelToSubmit.Amount) && !amountRegex.IsMatch(_modelToSubmit.Amount) && !_formValidationErrors.ContainsKey("Amount"))
                _formValidationErrors.Add("Amount", [LocalResources.sInvalidAmount]);
        }
    }

    /// <summary>
    /// Share of a two-minute window still left, as a whole percent floored at 0: with 1.5 minutes
    /// left it gives 100 * 1.5 / 2 = 75.
    /// </summary>
    private double Percentage => Math.Max(Math.Round((100 * TimeLeft.TotalMinutes) / 2d, 0), 0);

    /// <summary>
    /// Called on every timer tick; expiry closes the dialog only while the wizard is on the code
    /// screen (step 4), and the remaining time is passed on at every tick.
    /// </summary>
    private async void Handler_OnTimerChanged(TimeSpan timeLeft)
    {

        if (_currentStep == 4 && timeLeft.TotalSeconds <= 0)
        {
            await SW.ShowAlertWarning(LocalResources.sOtpTimesUp, GlobalResources.sSessionExpired);

            // Resetting before hiding leaves the dialog empty and on step 1 for its next opening.
            await ClearDataOnClose();
            await _billPaymentsWizardDialog!.Hide();
        }

        SetTimerForOtpExpiration(timeLeft);
    }


    /// <summary>
    /// The culture is read from the browser after every render; when the script returns null the
    /// Greek culture is used.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        string? culture = await JS.InvokeAsync<string>("applicationCulture.get");

        if (culture != null)
            CurrentCulture = new CultureInfo(culture);
        else
            CurrentCulture = Common.Libs.Consts.Languages.Greek.Culture;
    }

    /// <summary>
    /// Show the dialog and do the appropriate modifications
    /// </summary>
    public async Task Show(SupplierCompany company, string clientName, decimal amount, string? rfCode, Guid contractBillId)
    {
        // The formatted amount and the name pass through their setters, so they are validated now,
        // and their values at this point become the baseline that CancelForm compares against.
        _supplierCompany = company;
        _title = LocalResources.sEpsilonPay;
        _subTitle = company.GetDisplayName();
        Amount = amount.ToString("N2");
        ClientName = clientName;
        InitialAmount = Amount;
        InitialName = ClientName;

        // A null RF code leaves RfCode as it was, for example empty after ClearDataOnClose.
        if (rfCode != null)
            RfCode = rfCode;

        _supplierContractBillId = contractBillId;
        await Show(rfCode, amount, clientName, contractBillId, company);
    }

    /// <summary>
    /// Checks whether the <c>EpsilonPay</c> service user is activated and validated.
    /// </summary>
    private async Task GetEpsilonPayUserStatus()
    {
        // Inputs are locked while the status call runs; the close button stays disabled after they
        // are unlocked again.
        await DisableButtonsAndInputs();
        _closeButtonEnabled = false;

        // Gets the <c>bool</c> state for the <c>EpsilonPay</c> service user.
        _isUserActivatedAndValidated = await PaymentService.GetEpsilonPayUserStatus();

        await EnableButtonsAndInputs();
    }

    #region Step 1 - Overview User Input

    /// <summary>
    /// A missing selection or empty key adds a required error and keeps the previous choice. A
    /// valid one clears the error and stores both the option and its key, the IBAN string used by
    /// the balance lookup and the payment calls.
    /// </summary>
    private Task OnIbanChange(CustomIbanDisplay selectedValue)
    {
        if (selectedValue == null || string.IsNullOrEmpty(selectedValue.Key))
        {
            if (!_formValidationErrors.ContainsKey("IbanList"))
                _formValidationErrors.Add("IbanList", [LocalResources.sIsRequired]);
        }
        else
        {
            _formValidationErrors.Remove("IbanList");
            _slctedIban = selectedValue;
            _selectedIban = selectedValue.Key;
        }

        // Step 3 is marked for reloading on any IBAN change, valid or not.
        _isStep3ContentLoading = true;
        return Task.CompletedTask;
    }

    #endregion

    #region Step 2 - Overview Additional Information

    private async Task AssignValuesToExtraInputFields()
    {
        // Rebuilt from scratch, so only the customer name and payment code are prefilled and other
        // fields enter the dictionary only when OnExtraInputFieldChanged runs.
        _userInputList.Clear();

        if (_extraInputs?.Any() == true)
        {
            foreach (ExtraInputFieldsResponseDto input in _extraInputs.OrderBy(x => x.Description))
            {
                if (input != null && !string.IsNullOrEmpty(input.Name))
                {
                    if (input.Name.Equals("CUSTOMER_NAME", StringComparison.OrdinalIgnoreCase))
                        _userInputList[input.Name] = ClientName;

                    if (input.Name.Equals("PAYMENT_CODE", StringComparison.OrdinalIgnoreCase))
                        _userInputList[input.Name] = RfCode.Replace(" ", "");
                }
            }
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Inserts or replaces the field value as text, with null stored as "", and keys any required
    /// error by the field's own name.
    /// </summary>
    private Task OnExtraInputFieldChanged(string name, object value)
    {
        if (_userInputList.ContainsKey(name))
            _userInputList[name] = value?.ToString() ?? "";
        else
            _userInputList.Add(name, value?.ToString() ?? "");

        _isStep3ContentLoading = true;

        // The customer name field also goes through the ClientName setter, so its format is
        // checked and the amount baseline in CancelForm sees the change.
        if (name.Equals("CUSTOMER_NAME", StringComparison.OrdinalIgnoreCase))
            ClientName = value?.ToString() ?? "";

        if (string.IsNullOrEmpty(value?.ToString()))
        {
            if (!_formValidationErrors.ContainsKey(name))
                _formValidationErrors.Add(name, [LocalResources.sIsRequired]);
        }
        else
            _formValidationErrors.Remove(name);

        return Task.CompletedTask;
    }

    #endregion

    #region Wizard Functionality

    /// <summary>
    /// Resets every piece of wizard state back to step 1.
    /// </summary>
    private async Task ClearDataOnClose()
    {
        _currentStep = 1;
        _modelToSubmit = new EPaymentsWizardValidationDto();
        _extraInputs = [];
        _isUserActivatedAndValidated = false;
        _userInputList.Clear();
        _inputEditComponents.Clear();
        _customIbanDisplay?.Clear();
        _ibanDtlsList?.Clear();
        _commission = 0;
        _commissionValue = string.Empty;
        _totalAmountValue = string.Empty;
        _epsilonPayUserException = string.Empty;
        // Assigning empty strings through the setters adds required errors, which is why
        // _formValidationErrors is cleared only at the end.
        Amount = string.Empty;
        ClientName = string.Empty;
        RfCode = string.Empty;
        _slctedIban = null;
        _selectedIban = null;
        _isStep2ContentLoading = true;
        _isStep3ContentLoading = true;
        _isStep5ContentLoading = true;
        _closeButtonEnabled = false;
        _title = string.Empty;
        _subTitle = string.Empty;

        if (_select2Iban != null) await _select2Iban.ClearSelectedItems();

        // Setting this makes the next Amount assignment flag the commission for recalculation,
        // whatever the amount is.
        _firstRender = true;
        _recalculateCommsion = true;
        _needActionForModule = false;
        _needActionForEpsilonPay = false;
        _needCredentialsForEpsilonPay = false;
        InitialAmount = string.Empty;
        InitialName = string.Empty;
        _hasUnexpectedException = false;
        ClearOtpInputs();
        // Stops the code timer so its expiry cannot close a dialog that was already reset.
        Timer!.ClearSessionTimer();
        _formValidationErrors.Clear();
        _formValidationErrors = [];
        _isSuccessfulPayment = false;
    }

    /// <summary>
    /// Handles the cancel operation on the form: before the final step, if an IBAN was chosen
    /// among several or the amount or name changed, the user is asked to confirm.
    /// </summary>
    private async Task<bool> CancelForm()
    {
        if (_currentStep < 5 && !_hasUnexpectedException)
        {
            // Confirmation is asked only when an IBAN was picked among several accounts or the
            // amount or name differs from what Show received; a single auto-selected account does
            // not trigger it.
            if (_ibanDtlsList?.Any() == true && _ibanDtlsList.Count > 1 && !string.IsNullOrEmpty(_selectedIban) ||
                InitialAmount?.Equals(Amount) == false ||
                InitialName?.Equals(ClientName) == false)
            {
                SweetAlertResult result = await SW.ShowConfirmation(LocalResources.sEpsilonPayDialogOnCloseQuestion);

                if (result.IsDismissed)
                    return false;
            }
        }

        // Reports the payment to the parent whenever the dialog closes after a successful payment,
        // without waiting for the callback.
        if (OnSuccess.HasDelegate && _isSuccessfulPayment)
        {
            OnSuccess.InvokeAsync((_supplierContractBillId, decimal.Parse(Amount)));
        }

        return true;
    }

    /// <summary>
    /// The method that is attached to the <c>Close Button</c>.
    /// It simply hides the whole <c>BillPaymentsDialog</c>, since we call the <c>ClearData*</c> methods on the hide.
    /// </summary>
    private async Task OnButtonClose()
    {
        if (await CancelForm())
            await _billPaymentsWizardDialog!.Hide();
    }


    /// <summary>
    /// Post-increment: the counter is compared before it grows, so from 0 only the step 1 block
    /// runs and from 1, 2 or 3 exactly one later block runs.
    /// </summary>
    private async Task IncreaseStep()
    {
        //Step 1
        if (_currentStep++ == 0)
        {
            if (_formValidationErrors.Any())
            {
                _formValidationErrors.Clear();
                _formValidationErrors = [];
            }

            _isStep2ContentLoading = true;
            await EnableButtonsAndInputs();
        }

        //Step 2
        if (_currentStep == 2)
        {
            // From 1 the counter is now 2: loads accounts' default selection, organization and
            // extra fields.
            await Step2WizardFunctionality();
            await EnableButtonsAndInputs();
        }

        //Step 3
        if (_currentStep == 3)
        {
            // From 2 the counter is now 3: validates, and on success immediately sends the code
            // through Step4WizardFunctionality while the counter stays at 3.
            await DisableButtonsAndInputs();
            _needActionForModule = false;
            _needActionForEpsilonPay = false;
            _needCredentialsForEpsilonPay = false;
            _isStep3ContentLoading = true;

            if (await Step3WizardFunctionality())
            {
                await EnableButtonsAndInputs();

                await _nextBtn!.Toggle();
                _backBtn!.Enabled = true;
                _closeButtonEnabled = true;

                await Step4WizardFunctionality();
                await _nextBtnStep4!.Toggle();
                await DisableButtonsAndInputs();
            }
            else
                _currentStep = 2; //Fall back to Step-2
        }

        //Step 4
        if (_currentStep == 4)
        {
            // From 3 the counter is now 4: executes the payment, then steps the counter back by
            // one. If Step5WizardFunctionality throws, the decrement is skipped and the counter
            // keeps the value its catch block set.
            await EnableButtonsAndInputs();
            _nextBtnStep4!.Enabled = false;
            _closeButtonEnabled = false;
            _backBtn!.Enabled = false;
            _closeButtonEnabled = false;
            _isStep5ContentLoading = true;
            await Step5WizardFunctionality();
            --_currentStep;
        }
    }


    /// <summary>
    /// Exceptions pass through to the caller; the finally block ends the step 2 loading state
    /// either way.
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
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            _isStep2ContentLoading = false;
        }
    }

    //Validation Step
    private async Task<bool> Step3WizardFunctionality()
    {
        try
        {
            //Force Update values on [ExtraInputFields] before form validation
            await DisableButtonsAndInputs();
            // Replays the IBAN and every extra input through their change handlers to rebuild the
            // validation errors, which step 1 cleared.
            await OnIbanChange(_slctedIban!);

            if (_inputEditComponents?.Any() == true)
            {
                foreach (KeyValuePair<string, InputEdit> input in _inputEditComponents)
                {
                    string value = input.Value.Value;
                    await OnExtraInputFieldChanged(input.Key, value);
                }
            }

            //If there are errors just go back to fallback step
            if (_formValidationErrors?.Any() == true)
            {
                _currentStep = 2;
                return false;
            }

            // The commission has to be known before the balance check, which compares against
            // amount plus commission.
            await CalculateCommission();
            await FindSelectedIbanAccountBalance();

            // The balance must be strictly greater than amount plus commission: amount 100 with
            // commission 0.50 against a balance of 100.50 is rejected.
            if (!string.IsNullOrEmpty(Amount) && decimal.Parse(Amount) + _commission >= _ibanAccountBalance)
            {
                _currentStep = 2;
                await SW.ShowAlertWarning(LocalResources.sInsufficientAccountBalanceText, LocalResources.sInsufficientAccountBalanceTitle);
                return false;
            }

            _isStep3ContentLoading = false;
            return true;
        }
        catch (Exception)
        {
            throw;
        }
    }

    private async Task Step4WizardFunctionality()
    {
        // A new timer is created on every send, including resends, so the two-minute window
        // restarts with each code; the previous one is stopped and let go first.
        Timer!.ClearSessionTimer();
        // Unsubscribing first stops the discarded timer's ticks from reaching
        // Handler_OnTimerChanged.
        Timer.OnTimerChanged -= Handler_OnTimerChanged;
        Timer = new();
        Timer.ResetSessionTimer();
        Timer.OnTimerChanged += Handler_OnTimerChanged;
        await OtpSend();
    }

    /// <summary>
    /// Needs _otpResponse from OtpSend, since its InstrId ties the typed code to the code that was
    /// sent.
    /// </summary>
    private async Task Step5WizardFunctionality()
    {
        try
        {
            _closeButtonEnabled = false;

            var otpUserInput = GetOtpCodeFromUserInput();

            _executePaymentResponse = await PaymentService.ExecutePayment(new()
            {
                OrganizationId = _organizationId!,
                Amount = decimal.Parse(Amount),
                Phone = "666",
                Iban = _selectedIban!,
                Name = ClientName,
                InputFields = _userInputList,
                TanNumber = otpUserInput,
                InstrId = _otpResponse!.InstrId
            });

            // The payment is marked successful as soon as a response came back, then recorded.
            if (_executePaymentResponse != null)
            {
                _isSuccessfulPayment = true; //Payment is successful
                await CreatePaymentDetails();
                await GetPaymentDetails();
            }

            _isStep5ContentLoading = false;
        }
        catch (LockedOtpAccountException x)
        {
            // A locked account ends the wizard instead of returning to the code screen.
            await SW.ShowAlertWarning(x.Message, GlobalResources.sError);

            //Dismiss the dialog.
            await _billPaymentsWizardDialog!.Hide();
        }
        catch (WrongOtpException)
        {
            ClearOtpInputs(); //Resets any <c>digits</c> that might have entered.
            _currentStep = 4; //Set to otp-screen
            throw;
        }
        catch (Exception)
        {
            // Only a payment that did not go through goes back to the code; a paid one is not offered again.
            if (!_isSuccessfulPayment)
            {
                ClearOtpInputs();
                _currentStep = 4; //Set to otp-screen
            }

            throw;
        }
        finally
        {
            // Runs after every outcome, so the user can always close the dialog after a payment
            // attempt.
            _closeButtonEnabled = true;
        }
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Requests the first page of up to 1000 accounts keyed by AFM. It builds two lists from the
    /// same results: detail DTOs for the balance lookup, and select options whose key and value are
    /// the IBAN and whose sub-text adds the balance with two decimals.
    /// </summary>
    private async Task CreateIbanAccountList()
    {
        GetIbanAccountsRequest request = new()
        {
            KeyType = CompanyIdentityTypeEnum.AFM,
            PageNumber = 1,
            PageSize = 1000
        };

        //Fill Ibans with all the existing ibans as they are first configured.
        PagedResponse<GetIbanAccountsResponse>? ibans = (await Http.PostAsJsonAsync("AccServicesBankAccount/get-iban-account-list", request)).Content.ReadAsStringAsync().Result.Extract<PagedResponse<GetIbanAccountsResponse>>();

        _ibanDtlsList = ibans.Results.Select(x =>
        {
            //Proper initialization
            UserBankAccountResponseDto dto = x.ConvertModelToDto();
            return dto;
        }).ToList();

        _customIbanDisplay = ibans.Results.Select(x =>
        {
            CustomIbanDisplay cOption = new();
            cOption.Key = x.Iban;
            cOption.Value = x.Iban;
            cOption.SubValue = $"{x.Iban} ({(char)13}) €{x.Balance.ToString("N2")}";
            return cOption;
        }).ToList();

        await Task.CompletedTask;
    }

    private async Task DefaultIbanAccountSelection()
    {
        // An account is selected automatically only when exactly one exists and the select
        // component is available; with several the user must choose.
        if (_customIbanDisplay?.Any() == true && _customIbanDisplay.Count == 1)
        {
            CustomIbanDisplay firstIbanAcount = _customIbanDisplay.FirstOrDefault()!;

            if (_select2Iban != null)
            {
                await _select2Iban.SetSelectedItems([firstIbanAcount.Key]);
                await OnIbanChange(firstIbanAcount);
            }
        }
    }

    private async Task FindSelectedIbanAccountBalance()
    {
        // IBANs match ignoring case; no match leaves a balance of 0, which fails the step 3
        // balance check for any positive amount.
        if (_ibanDtlsList?.Any() == true)
            this._ibanAccountBalance = _ibanDtlsList.Where(x => x.Iban.Equals(_selectedIban, StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault()?.AvailableBalance ?? default;

        await Task.CompletedTask;
    }

    /// <summary>
    /// An RF code takes priority over the search name. Either lookup throws when no id comes back,
    /// and with neither an RF code nor a name the previous _organizationId stays.
    /// </summary>
    private async Task FindOrganizationId()
    {
        if (RfCode.StartsWith("RF", StringComparison.OrdinalIgnoreCase))
        {
            OrganizationByRFRepsonseDto response = await PaymentService.GetOrganizationByRfCode(RfCode);
            if (!string.IsNullOrEmpty(response?.OrganizationId))
                _organizationId = response.OrganizationId;
            else
                throw new Exception(LocalResources.sEpsilonPayFailedToFindOrganizationId);
        }
        else if (!string.IsNullOrEmpty(_organizationSearchName))
        {
            List<OrganizationByNameResponseDto> organizations = await PaymentService.GetOrganizationByName(_organizationSearchName);

            // Only the first organization returned by the name search is used.
            if (!string.IsNullOrEmpty(organizations.FirstOrDefault()?.Id))
                _organizationId = organizations.FirstOrDefault()?.Id;
            else
                throw new Exception(LocalResources.sEpsilonPayFailedToFindOrganizationId);
        }
    }

    private async Task GetExtraInputFields()
    {
        _extraInputs = await PaymentService.GetPaymentExtraInputFields(_organizationId!);
    }

    private async Task CalculateCommission()
    {
        // Clears the first-render flag so later Amount assignments recalculate only when the value
        // changes.
        _firstRender = false;

        if (_recalculateCommsion)
        {
            _commission = await PaymentService.GetCommission(_organizationId!, Amount);
            _commissionValue = _commission.ToString("N2") + " €";
            _recalculateCommsion = false;
        }
    }

    private async Task OtpSend()
    {
        try
        {
            // The execute button stays disabled until the key-up handlers call
            // EnableExecutePaymentButton.
            _nextBtnStep4!.Enabled = false;
            _ = Task.Run(async () => { await _in1!.Focus(); });

            // The response is kept for its InstrId, which Step5WizardFunctionality sends with the
            // typed code.
            _otpResponse = await PaymentService.ExecutePaymentForOtp(new()
            {
                OrganizationId = _organizationId!,
                Amount = decimal.Parse(Amount),
                Phone = "",
                Iban = _selectedIban!,
                Name = ClientName,
                InputFields = _userInputList
            });
        }
        catch (LockedOtpAccountException x)
        {
            // A locked account closes the dialog here instead of letting the error reach the
            // caller.
            await SW.ShowAlertWarning(x.Message, GlobalResources.sError);

            //Dismiss the dialog.
            await _billPaymentsWizardDialog!.Hide();
        }
        catch (WrongOtpException)
        {
            throw;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Clears the typed digits and restarts the timer, and a new code is requested through
    /// Step4WizardFunctionality.
    /// </summary>
    private async Task OtpResendCode()
    {
        ClearOtpInputs(); //Removes any text inputed by the user instead of the OTP.
        await Step4WizardFunctionality();
    }

    /// <summary>
    /// Builds the receipt and stores the completed payment. The total is commission plus amount,
    /// e.g. amount 100 and commission 0.5 give 100.50 with two decimals and the euro sign, and the
    /// receipt's HTML becomes the stored long description.
    /// </summary>
    private async Task CreatePaymentDetails()
    {
        Common.Shared.AccServices.DataTransferObjects.Requests.Payments.CreatePaymentDetailDto paymentDetailDto;
        CreatePaymentRequestDto paymentRequestDto;

        _paymentDtlsAmount = decimal.Parse(Amount);
        _totalAmountValue = (_commission + _paymentDtlsAmount).ToString("N2") + " €";
        _paymentDtlsTransactionDate = DateTimeOffset.Now.ToString(StringLiterals.LatinDateTimeLineLettersFormat);

        _receipt = new()
        {
            Description = _supplierCompany!.ConvertToPaymentTypeEnum().GetDisplayName(),
            Recipient = $"{LocalResources.sRecipients} {ClientName}",
            Iban = $"{LocalResources.sIBANAccount} {_selectedIban}",
            RfCode = $"{LocalResources.sPaymentCode} {RfCode}",
            Amount = _paymentDtlsAmount,
            Commission = _commission,
            FinalAmount = _totalAmountValue,
            TransactionDate = DateTimeOffset.Now,
            AllDetails = _executePaymentResponse?.AllDetails!
        };

        paymentDetailDto = new()
        {
            Iban = _selectedIban!,
            Amount = _paymentDtlsAmount,
            Commission = _commission,
            TotalAmount = _totalAmountValue,
            TransactionDate = _paymentDtlsTransactionDate,
            LongDescription = EPaymentReceiptDto.GetHtmlString(_receipt),
            RfCode = RfCode,
            OrganizationId = _organizationId!,
        };

        paymentRequestDto = new()
        {
            Type = _supplierCompany!.ConvertToPaymentTypeEnum(),
            Status = EPaymentApiStatus.Completed,
            RequestValue = string.Empty,
            ResponseValue = _executePaymentResponse?.AllDetails!,
            PayerVat = (await TenantState.TaxpayerInfo).TIN,
            PayerName = (await TenantState.UserSidebarInfo).Name,
            OrganizationId = _organizationId!,
            PaymentDetail = paymentDetailDto
        };

        await PaymentService.UpdatePayment(paymentRequestDto);
    }

    /// <summary>
    /// Does nothing until a receipt exists; the file is named from the receipt description and its
    /// dd-MM-yyyy transaction date.
    /// </summary>
    private async Task DownloadReceipt()
    {
        if (_receipt != null)
            await JS.InvokeVoidAsync("EpsPdfMakeComponent.download", EPaymentReceiptDto.GetDocDefinition(_receipt), $"{_receipt.Description}_{_receipt.TransactionDate?.ToString("dd-MM-yyyy")}.pdf");
    }

    private Task DecreaseStep()
    {
        // Step 1 is the floor; going back never lowers the counter below it.
        if (_currentStep == 1)
            return Task.CompletedTask;

        _currentStep--;
        return Task.CompletedTask;
    }

    // Determines which module-related action URL should be opened (Production OR Beta) based on the current URL.
    private void NavigateToModulePayment()
    {
        // A case-insensitive substring test on the whole URI, so "test" or "beta" anywhere in it,
        // path or query included, selects the beta address.
        if (Navigation.Uri.Contains("test",StringComparison.OrdinalIgnoreCase) || Navigation.Uri.Contains("beta",StringComparison.OrdinalIgnoreCase))
        {
            JS.InvokeVoid("window.open", BuyBetaModuleUrl, "_blank", "noreferrer", "noopener");
        }
        else
        {
            JS.InvokeVoid("window.open", BuyModuleUrl, "_blank", "noreferrer", "noopener");
        }
    }
    #endregion


    #region OTP HELPER

    /// <summary>
    /// Moves focus to the next box only when the current box holds exactly one character and the
    /// released key is a digit, so Backspace or a letter keeps focus. The execute button is
    /// re-evaluated on every key.
    /// </summary>
    private async Task DoKeyUp(InputEdit current, InputEdit next, string key)
    {
        if (current.GetValue()?.Length == 1 && int.TryParse(key, out _))
            await next.Focus();

        EnableExecutePaymentButton();
    }

    /// <summary>
    /// Key-up handlers chain the boxes in order: 1 to 2, 2 to 3, 3 to 4.
    /// </summary>
    private async Task InKeyUp1(KeyboardEventArgs args)
    {
        await DoKeyUp(_in1!, _in2!, args.Key);
    }

    private async Task InKeyUp2(KeyboardEventArgs args)
    {
        await DoKeyUp(_in2!, _in3!, args.Key);
    }

    private async Task InKeyUp3(KeyboardEventArgs args)
    {
        await DoKeyUp(_in3!, _in4!, args.Key);
    }

    #endregion
}
