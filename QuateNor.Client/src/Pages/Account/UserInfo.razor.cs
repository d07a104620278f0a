/*
 * Loads the signed-in user's info from tenant state, splits its personal contact details into
 * phone and email lists for display, and lets the user download two PDF files from the server. On
 * initialization a handler is attached to the tenant state's change event, so an "UserInfoUpdated"
 * tag reloads the data while the user is authenticated; Dispose detaches it. The first load runs
 * while the "UserInfoCard" element is blocked, and the block is released even if loading throws.
 * Both downloads follow one pattern: disable the button, fetch the file, pass the stream to a
 * JavaScript function, show any error in an alert, then restore the button.
 */
using Common.Libs.Extensions;
using Common.Localization;
using Common.Shared.AccServices.Enums.Taxpayer;
using Common.Shared.Scrapers.Enums.UserInfo;
using Common.Shared.Scrapers.Models.Aade;
using Microsoft.JSInterop;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Typography;
using Metronic.Enums;
using System.Net.Http;
using System.Net.Http.Json;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Account;

public partial class UserInfo : ApplicationComponent, IDisposable
{
    private Button? _downloadBtnNaturalPerson;
    private Button? _downloadBtnCompanyDetails;
    private AddAmkaDialog _addAmkaDialog;
    private List<string> _phoneNumbers = new();
    private List<string> _emails = new();
    private UserInfoDto? UserData { get; set; }
    public Datatable<BusinessActivity> BussinessActivityTable { get; set; }
    /// <summary>
    /// Keeps the exact delegate that was subscribed, so Dispose can remove that same instance; a
    /// fresh lambda would not match it.
    /// </summary>
    private Action<object?>? _onTenantStateChanged;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        TenantState.HasChanged += _onTenantStateChanged = async tag =>
        {
            // Every tag except "UserInfoUpdated" is ignored, and nothing reloads while
            // unauthenticated.
            if (TenantState.IsAuthenticated)
            {
                if (tag?.ToString() == "UserInfoUpdated")
                {
                    await SetTaxpayerInfo();
                }
            }
        };
    }

    // The handler goes with the page, so a page left behind is not refreshed again.
    public void Dispose() => TenantState.HasChanged -= _onTenantStateChanged;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await BlockUI.Block("UserInfoCard");

        try
        {
            await SetTaxpayerInfo();
        }
        finally
        {
            await BlockUI.Release("UserInfoCard");
        }
    }

    private async Task SetTaxpayerInfo()
    {
        // The lists are cleared first because this method runs again on each update event, and
        // without the clear repeated refreshes would duplicate entries.
        _phoneNumbers.Clear();
        _emails.Clear();

        UserData = await TenantState.UserInfo;

        // Only non-empty values are added, so a user with a mobile number but no landline gets a
        // one-entry list. The order is mobile then landline, and primary email then second email.
        if (!string.IsNullOrEmpty(UserData?.PersonalDetails?.MobileNumber))
        {
            _phoneNumbers.Add(UserData?.PersonalDetails?.MobileNumber);
        }

        if (!string.IsNullOrEmpty(UserData?.PersonalDetails?.PhoneNumber))
        {
            _phoneNumbers.Add(UserData?.PersonalDetails?.PhoneNumber);
        }

        if (!string.IsNullOrEmpty(UserData?.PersonalDetails?.Email))
        {
            _emails.Add(UserData?.PersonalDetails?.Email);
        }

        if (!string.IsNullOrEmpty(UserData?.PersonalDetails?.Email2))
        {
            _emails.Add(UserData?.PersonalDetails?.Email2);
        }

        // InvokeAsync runs the re-render on the renderer's context, which matters because this
        // method is also reached from the tenant-state event.
        await InvokeAsync(StateHasChanged);
    }


    private async Task GetNaturalPersonFile()
    {
        // Assumes the markup has bound the button before any click; disabling it prevents a second
        // request while a download is in progress.
        _downloadBtnNaturalPerson!.Enabled = false;
        await _downloadBtnNaturalPerson.StartIndicator();

        try
        {
            try
            {
                using var response = await Http.GetAsync("account/NaturalPersonFile");

                // A failed status is passed to EnsureSuccess, so the failure can reach the catch
                // below and be shown as an alert.
                if (!response.IsSuccessStatusCode)
                {
                    await response.EnsureSuccess();
                }

                Stream streamData = await response.Content.ReadAsStreamAsync();

                // With leaveOpen false, the reference owns the response stream and disposes of it
                // once the using block ends after the JavaScript call.
                using (var dotnetRef = new DotNetStreamReference(stream: streamData, leaveOpen: false))
                {
                    await JS.InvokeVoidAsyncWithToken("ZalvatiaHtmlElementComponent.openBlobWithAnchor", default, dotnetRef, "application/pdf", "download_fp");
                }
            }
            catch (Exception ex)
            {
                // The innermost exception's message is shown, not the wrapper's.
                await Alert.ShowAlertError(ex.GetRootException().Message, GlobalResources.sError);
            }
        }
        finally
        {
            // Runs on success and failure alike, so the button always comes back enabled.
            await _downloadBtnNaturalPerson.StopIndicator();
            _downloadBtnNaturalPerson.Enabled = true;
        }
    }

    /// <summary>
    /// Same flow as GetNaturalPersonFile, but with a different endpoint and download name.
    /// </summary>
    private async Task GetCompanyDetailsFile()
    {
        _downloadBtnCompanyDetails!.Enabled = false;
        await _downloadBtnCompanyDetails.StartIndicator();

        try
        {
            try
            {
                using var response = await Http.GetAsync("account/CompanyDetailsFile");

                if (!response.IsSuccessStatusCode)
                {
                    await response.EnsureSuccess();
                }

                Stream streamData = await response.Content.ReadAsStreamAsync();

                using (var dotnetRef = new DotNetStreamReference(stream: streamData, leaveOpen: false))
                {
                    await JS.InvokeVoidAsyncWithToken("ZalvatiaHtmlElementComponent.openBlobWithAnchor", default, dotnetRef, "application/pdf", "download_np");
                }
            }
            catch (Exception ex)
            {
                await Alert.ShowAlertError(ex.GetRootException().Message, GlobalResources.sError);
            }
        }
        finally
        {
            await _downloadBtnCompanyDetails.StopIndicator();
            _downloadBtnCompanyDetails.Enabled = true;
        }
    }
}
