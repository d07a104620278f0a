/*
 * Builds the Blazor authentication state from the server session. It posts to one session
 * endpoint, then reads the session's claims as a string dictionary. Any failure gives an anonymous
 * principal, and every call also raises the state-changed notification.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;
using System.Security.Claims;

namespace QuateNor.Client.Services;

public class CustomAuthenticationStateProvider : AuthenticationStateProvider
{
    private readonly AuthenticationState _anonymous;
    private readonly HttpClient _httpClient;

    public CustomAuthenticationStateProvider(HttpClient httpClient)
    {
        _httpClient = httpClient;
        // A ClaimsIdentity with no authentication type reports IsAuthenticated as false, so this
        // principal counts as signed out.
        _anonymous = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var state = _anonymous;
        try
        {
            // The response is not inspected, so only a thrown exception stops the flow here.
            await _httpClient.PostAsync("session/TaxpayerInfoInitiated", null);

            var userInfo =
                await _httpClient.GetFromJsonAsync<Dictionary<string, string>>("session/Claims");

            // A null body makes Select throw, which the catch turns into the anonymous state.
            var claims = userInfo!.Select(c => new Claim(c.Key, c.Value));

            // Giving the identity the "Cookies" authentication type is what marks it as
            // authenticated.
            state = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "Cookies")));
            return state;
        }
        catch (Exception)
        {
            return _anonymous;
        }
        finally
        {
            // On the catch path, state still holds _anonymous, so listeners get the same result
            // that is returned.
            NotifyAuthenticationStateChanged(Task.FromResult(state));
        }
    }
}
