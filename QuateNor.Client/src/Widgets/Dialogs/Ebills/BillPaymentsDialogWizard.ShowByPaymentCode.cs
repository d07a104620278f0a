/*
 * Opens the bill payment wizard for a payment code, amount and supplier. It fills the name, amount
 * and code fields, shows the dialog, then runs the EpsilonPay user status check, the select-list
 * loading and the post-save checks in turn. Each handled EpsilonPay exception sets a flag plus a
 * localized title and subtitle. Any other exception keeps only its message, and the finally block
 * ends the spinner, enables and focuses the close button and re-renders.
 */
using System;
using System.Threading.Tasks;
using Common.Libs.Extensions;
using Metronic.Components;
using Metronic.Extensions;
using QuateNor.Client.Extensions;
using QuateNor.Shared.Resources;
using Common.Libs.Exceptions; namespace QuateNor.Client.Widgets.Dialogs.Ebills;

public partial class BillPaymentsDialogWizard : KTComponent, IDisposable
{
    public async Task Show(string rfCode, decimal amount, string? clientName, Guid contractBillId,
        Common.Shared.AccServices.Enums.Supplier.SupplierCompany company)
    {
        try
        {
            _isSpinnerLoading = true;
            // An empty code shows an error toast and returns, so the dialog never opens, but the
            // finally block still runs.
            if (string.IsNullOrEmpty(rfCode))
            {
                await Toast.ShowError(LocalResources.sPaymentCodeNotFound);
                return;
            }

            // "N2" uses the current culture with two decimals, e.g. 1234.5 becomes "1,234.50"
            // under en-US.
            InitialAmount = amount.ToString("N2");
            InitialName = clientName ?? (await TenantState.UserInfo).GeneralDetails?.LongName;
            _supplierContractBillId = contractBillId;
            ClientName = clientName ?? (await TenantState.UserInfo).GeneralDetails?.LongName;
            // Only the displayed name is cut to 30 characters; InitialName keeps the full text.
            if (ClientName.Length > 30)
                ClientName = ClientName.Substring(0, 30);
            // The inputs can be null, so a value is pushed into a field only when it exists.
            if (_clientNameInput != null) _clientNameInput.SetValue(ClientName);
            Amount = amount.ToString("N2");
            if (_amountInput != null) _amountInput.SetValue(Amount);
            RfCode = rfCode;
            if (_rfCodeInput != null) _rfCodeInput.SetValue(RfCode);

            await _billPaymentsWizardDialog.Show();
            await GetEpsilonPayUserStatus();
            await LoadSelectInputValues();
            // These run only if every check above succeeds; otherwise the catch blocks supply the
            // title.
            _title = company.GetDisplayName();
            _supplierIcon = company.GetProviderIconFromEnum("w-40px");
            _organizationSearchName = company.GetDescription();
            await OnClickAfterSavingChecks();
        }
        catch (RecordNotFoundException)
        {
            _needCredentialsForEpsilonPay = true;
            _title = LocalResources.sEpsilonPayMissingCredentialsTitle;
            _subTitle = LocalResources.sEpsilonPayMissingCredentialsDescr;
        }
        catch (Common.Libs.Exceptions.Services.EpsilonPay.ModuleActivationException)
        {
            _needActionForModule = true;
            _title = LocalResources.sEpsilonPayInactiveModuleTitle;
            _subTitle = LocalResources.sEpsilonPayInactiveModuleDescr;
        }
        catch (Common.Libs.Exceptions.Services.EpsilonPay.UserTokenException)
        {
            _needActionForEpsilonPay = true;
            _title = LocalResources.sEpsilonPayUserTokenTitle;
            _subTitle = LocalResources.sEpsilonPayUserTokenDescr;
        }
        catch (Common.Libs.Exceptions.Services.EpsilonPay.UserAuthorizationForModuleException)
        {
            _needActionForEpsilonPay = true;
            _title = LocalResources.sEpsilonPayUserIsNotAuthorizedForModuleTitle;
            _subTitle = LocalResources.sEpsilonPayUserIsNotAuthorizedForModuleDescr;
        }
        catch (Common.Libs.Exceptions.Services.EpsilonPay.LoggedInNbgException)
        {
            _needActionForEpsilonPay = true;
            _title = LocalResources.sEpsilonPayUserIsNotLoggedInNbgTitle;
            _subTitle = LocalResources.sEpsilonPayUserIsNotLoggedInNbgDescr;
        }
        catch (Exception exception)
        {
            // Only the message is kept; no flag or title is changed here.
            _epsilonPayUserException = exception.Message;
        }
        finally
        {
            _isSpinnerLoading = false;
            _closeButtonEnabled = true;
            await _closeBtn.Focus();
            await InvokeAsync(StateHasChanged);
        }
    }
}
