/*
 * Loads, shows and deletes EpsilonPay credentials on an account page. On initialization it blocks
 * the card, fetches the credentials into the page fields and, if OpenDialog is set, opens the
 * credentials dialog with whatever was loaded. The submit handler stores the new credentials,
 * writes them into the input components and re-enables the edit and delete buttons. Deletion asks
 * for confirmation and then posts to the API. After both saving and deleting, TenantState is asked
 * to update its EpsilonPay status.
 */
using Common.Libs.Exceptions;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Common.Libs.Extensions;
using Metronic.Components.Forms;
using Microsoft.AspNetCore.Components;
using QuateNor.Shared.Resources;
using Common.Localization;

namespace QuateNor.Client.Pages.Account;

public partial class EpsilonPayCredentials
{
    #region CompOnCompEvents

    private EpsilonPayCredentialsDialog EpsilonPayCredentialsDialog { get; set; }

    #endregion CompOnCompEvents

    #region FormVariables

    /// <summary>
    /// Stays null when no credentials were loaded or after a successful delete; it is passed to the
    /// dialog as is.
    /// </summary>
    private EpsilonPayCredentialsDto _credentials;
    private InputEdit _username;
    private InputEdit _pass;
    private InputEdit _key;
    private Button _editButton;
    private Button _deleteButton;
    private string Username { get; set; }
    private string Password { get; set; }
    private string SubscriptionKey { get; set; }
    
    #endregion FormVariables

    #region GeneralOnPageEvents

    [Parameter]
    public bool OpenDialog { get; set; }

    #endregion GeneralOnPageEvents


    #region FormEvents

    private async Task OnSuccessfullCredentialsSubmit(EpsilonPayCredentialsDto newCredentials)
    {
        _credentials = null;
        _credentials = newCredentials;
        // The page re-renders before the input references are used, so the inputs show the new
        // values.
        await InvokeAsync(StateHasChanged);
        if (_username is not null) _username.SetValue(newCredentials.Username);
        if (_pass is not null) _pass.SetValue(newCredentials.Password);
        // Reads from _credentials, which at this point is the same object as newCredentials.
        if (_key is not null) _key.SetValue(_credentials.SubscriptionKey);
        await EnableButtons();
        TenantState.UpdateEpsilonPayStatus();
    }

    #endregion FormEvents

    #region ApiEvents

    private async Task GetEpsilonPayCredentials()
    {
        try
        {
            // If the server has no credentials, RecordNotFoundException takes the branch below:
            // edit is enabled so credentials can be created, and delete stays disabled.
            var credentials = await Http.GetModel<EpsilonPayCredentialsDto>("epayments/GetCredentials");
            if (credentials is not null)
            {
                _credentials = credentials;
                Username = credentials.Username;
                Password = credentials.Password;
                SubscriptionKey = credentials.SubscriptionKey;
            }
        }
        catch (RecordNotFoundException)
        {
            if (_editButton is not null) _editButton.Enabled = true;
            if (_deleteButton is not null) _deleteButton.Enabled = false;
        }
        catch (Exception)
        {
            // Other errors go on to OnInitializedAsync, which shows the generic error alert.
            throw;
        }
        finally
        {
            // Runs on success and on every failure, so loading always ends.
            _isLoading = false;
        }
    }

    #endregion ApiEvents

    #region Vars

    /// <summary>
    /// Starts true and is cleared only when the credentials fetch finishes.
    /// </summary>
    private bool _isLoading = true;
    
    #endregion Vars
    
    #region PageEvents

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The same element id is released in finally, so the card is unblocked even when the fetch
        // or the dialog fails.
        await BlockUI.Block("EpsilonPayCredentialsCard");
        try
        {
            await GetEpsilonPayCredentials();
            // _credentials can still be null here when nothing was found.
            if (OpenDialog) await EpsilonPayCredentialsDialog.Show(_credentials);
        }
        catch (Exception e)
        {
            await Alert.ShowAlertError(LocalResources.sSthWentWrong);
        }
        finally
        {
            await BlockUI.Release("EpsilonPayCredentialsCard");
        }
    }

    #endregion PageEvents


    #region DeleteCredentials

    private async Task DeleteEpsilonPayCredentials()
    {
        try
        {
            var question = await Alert.ShowConfirmation(LocalResources.sEpsilonPayDeleteQuestion,
                                 LocalResources.sEpsilonPayDeleteTitle,
                                 true,
                                 true,
                                 true,
                                 LocalResources.sDelete,
                                 GlobalResources.sCancel);
            // Dismissing stops here, but the finally block still calls StopIndicator.
            if (question.IsDismissed) return;
            await DisableButtons();
            await _deleteButton.StartIndicator();
            await Http.Post("epayments/DeleteCredentials");
            TenantState.UpdateEpsilonPayStatus();
            await Toast.ShowSuccess(LocalResources.sEpsilonPayCredentialsDelete);
            // After success the buttons stay disabled; they are re-enabled only in the failure
            // path.
            _credentials = null;
        }
        catch (Exception)
        {
            await EnableButtons();
            await Alert.ShowAlertError(LocalResources.sSthWentWrong);
        }
        finally
        {
            await _deleteButton.StopIndicator();
        }
    }

    #endregion DeleteCredentials

    #region RelatedFunctions

    private async Task EnableButtons()
    {
        if (_editButton is not null) _editButton.Enabled = true;
        if (_deleteButton is not null) _deleteButton.Enabled = true;
        // The change in Enabled state shows only after this re-render.
        await InvokeAsync(StateHasChanged);
    }

    private async Task DisableButtons()
    {
        if (_editButton is not null) _editButton.Enabled = false;
        if (_deleteButton is not null) _deleteButton.Enabled = false;
        await InvokeAsync(StateHasChanged);
    }

    #endregion RelatedFunctions

    #region Injects

    [Inject] private NavigationManager NavigationManager { get; set; }

    #endregion Injects
}
