/*
 * Loads a selected debt into the payment wizard and opens it. It checks the payment code, maps the
 * debt type to an organization search name, fills the name, amount and code inputs, then shows the
 * dialog and advances the wizard. Specific exceptions set a flag and a title and subtitle pair.
 * The finally block always stops the spinner, enables and focuses the close button, and
 * re-renders.
 */
using Common.Libs.Exceptions;
using Common.Libs.Exceptions.Services.EpsilonPay;
using Common.Shared.AccServices.Enums.Debt;
using Metronic.Keenthemes;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using QuateNor.Client.Extensions;
using QuateNor.Shared.Resources;
using System.Net.Http.Json;
using Metronic.Components;
using Common.Libs.Extensions;

namespace QuateNor.Client.Widgets.Dialogs.Debts;

public partial class DebtsPaymentsDialogWizard : KTComponent, IDisposable
{
	public async Task PrepareForPayment(string rfCode, Guid debtInstallmentId, DebtType debtType, decimal amount,
		string? debtDescription)
	{
		try
		{
			_isSpinnerLoading = true;

			// With an empty code only a toast is shown, and the wizard is not opened, although
			// finally still runs.
			if (string.IsNullOrEmpty(rfCode))
			{
				await Toast.ShowError(LocalResources.sPaymentCodeNotFound);
			}
			else
			{
				_debtInstallmentId = debtInstallmentId;

				// Debt types not listed leave _organizationSearchName at whatever value it already
				// had.
				switch (debtType)
				{
					case DebtType.VatRod:
					case DebtType.ForeignLegalFault:
						_organizationSearchName = "ΒΕΒΑΙΩΜΕΝΕΣ ΣΤΙΣ Δ.Ο.Υ. ΟΦΕΙΛΕΣ";
						break;
					case DebtType.KeaoCurrent:
					case DebtType.KeaoOnRegulation:
						_organizationSearchName = "Κ.Ε.Α.Ο.";
						break;
					case DebtType.EfkaMainDebts:
					case DebtType.EfkaMainPension:
					case DebtType.EfkaAdditional:
						_organizationSearchName = "ΕΦΚΑ (ΟΑΕΕ,ΟΓΑ,ΕΤΑΑ,ΕΤΑΠ-ΜΜΕ)";
						break;
					case DebtType.InsuranceCurrent:
						_organizationSearchName = "ΕΦΚΑ ΕΡΓΟΔΟΤΙΚΕΣ ΕΙΣΦΟΡΕΣ";
						break;
				}

				// N2 uses the current culture with two decimals and group separators; for example,
				// 1234.5 becomes "1,234.50" under en-US.
				InitialAmount = amount.ToString("N2");

				var userInfos = await TenantState.UserInfo;
				InitialName = userInfos.GeneralDetails?.LongName;

				userInfos = await TenantState.UserInfo;
				ClientName = userInfos.GeneralDetails?.LongName;
				// The name is cut to its first 30 characters; a null name stays null and skips
				// this.
				if (ClientName?.Length > 30)
				{
					ClientName = ClientName.Substring(0, 30);
				}

				_clientNameInput?.SetValue(ClientName);

				Amount = amount.ToString("N2");
				_amountInput?.SetValue(Amount);

				RfCode = rfCode;
				_rfCodeInput?.SetValue(RfCode);

				// Codes not starting with RF are split on single spaces unless the organization is
				// empty or Κ.Ε.Α.Ο.; for example, "A B C" fills the three parts. Any other count
				// only shows an info alert and the flow continues.
				if (!RfCode.StartsWith("RF", StringComparison.OrdinalIgnoreCase) &&
				    !string.IsNullOrEmpty(_organizationSearchName) &&
				    !_organizationSearchName.Equals("Κ.Ε.Α.Ο.", StringComparison.OrdinalIgnoreCase))
				{
					var rfCodeParts = RfCode.Split(' ');
					if (rfCodeParts.Length == 3)
					{
						_rfPart1 = rfCodeParts[0];
						_rfPart2 = rfCodeParts[1];
						_rfPart3 = rfCodeParts[2];
					}
					else
					{
						await SW.ShowAlertInfo(LocalResources.sWrongPaymentCode, Common.Localization.GlobalResources.sError);
					}
				}

				// Exceptions thrown after this point leave the dialog open, showing the title and
				// subtitle set by the catch blocks.
				await _debtPaymentsWizardDialog.Show();

				await GetEpsilonPayUserStatus();

				await CreateIbanAccountList();

				_title = debtType.GetDisplayName();
				_subTitle = debtDescription;
				_debtOrganizationIcon = debtType.GetDebtOrganizationIconFromEnum("w-40px");

				await NextWizard();
			}
		}
		catch (RecordNotFoundException)
		{
			_needCredentialsForEpsilonPay = true;
			_title = LocalResources.sEpsilonPayMissingCredentialsTitle;
			_subTitle = LocalResources.sEpsilonPayMissingCredentialsDescr;
		}
		catch (ModuleActivationException)
		{
			_needActionForModule = true;
			_title = LocalResources.sEpsilonPayInactiveModuleTitle;
			_subTitle = LocalResources.sEpsilonPayInactiveModuleDescr;
		}
		catch (UserTokenException)
		{
			_needActionForEpsilonPay = true;
			_title = LocalResources.sEpsilonPayUserTokenTitle;
			_subTitle = LocalResources.sEpsilonPayUserTokenDescr;
		}
		catch (UserAuthorizationForModuleException)
		{
			_needActionForEpsilonPay = true;
			_title = LocalResources.sEpsilonPayUserIsNotAuthorizedForModuleTitle;
			_subTitle = LocalResources.sEpsilonPayUserIsNotAuthorizedForModuleDescr;
		}
		catch (LoggedInNbgException)
		{
			_needActionForEpsilonPay = true;
			_title = LocalResources.sEpsilonPayUserIsNotLoggedInNbgTitle;
			_subTitle = LocalResources.sEpsilonPayUserIsNotLoggedInNbgDescr;
		}
		catch (Exception ex)
		{
			// Other failures keep only the message, with no flag set and the title unchanged.
			_epsilonPayUserException = ex.Message;
		}
		finally
		{
			_isSpinnerLoading = false;
			_closeButtonEnabled = true;
			// This runs on every path, including an empty code and every exception.
			await _closeBtn.Focus();
			await InvokeAsync(StateHasChanged);
		}
	}
}
