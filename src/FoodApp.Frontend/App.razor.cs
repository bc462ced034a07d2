/*
 * Builds the hub connections at startup and, if the current authentication state is not
 * authenticated, tries to restore the session from a token kept in local storage under
 * "user_token". A valid token sets the identity on the custom provider, fills UserContext with the
 * user, claims and token, and reconnects the hubs with that context. A token that fails or returns
 * an error is removed from storage. Then, unless the current URL needs no login, the user is sent
 * to the login page with the current base-relative path as returnUrl.
 */
using Blazored.LocalStorage;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Caching.Memory;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace FoodApp.Frontend;

public partial class App
{
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] private IMemoryCache MemoryCache { get; set; }
    [Inject] private ILocalStorageService LocalStorage { get; set; }
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] UserContext UserContext { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    private Hubs Hubs { get; set; }

    protected override async Task OnInitializedAsync()
    {
        Hubs = new Hubs(NavigationManager, UserContext, MemoryCache, Snackbar);
        // Hubs must be initialized before this point, because token authentication below goes
        // through Hubs.Users.
        await Hubs.Initialize();

        if (!((await AuthenticationStateProvider.GetAuthenticationStateAsync())?.User?.Identity?.IsAuthenticated ?? false))
        {
            var token = await LocalStorage.GetItemAsync<string>("user_token");
            if (!string.IsNullOrWhiteSpace(token))
            {
                try
                {
                    var user = await Hubs.Users.AuthenticateWithToken(token);
                    // A returned Error is thrown so it reaches the same catch that deletes the
                    // stored token.
                    if (user?.Error != null)
                        throw new Exception(user.Error);

                    ((CustomAuthenticationStateProvider)AuthenticationStateProvider).SetIdentity(user);
                    UserContext.User = user;
                    // Claims are read only after SetIdentity, so they describe the restored user.
                    UserContext.Claims = (await AuthenticationStateProvider.GetAuthenticationStateAsync()).User;
                    UserContext.AccessToken = token;
                    // Reconnect runs after UserContext holds the token, so the new connections use
                    // it.
                    await Hubs.Reconnect(NavigationManager, UserContext);
                    // Returning here skips the login redirect.
                    return; 
                }
                catch (Exception e)
                {
                    await LocalStorage.RemoveItemAsync("user_token");
                    Console.WriteLine(e.Message);
                }
            }
            if (UrlsHelper.IsNoLoginRequired(NavigationManager))
                return;

            var returnUrl = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
            NavigationManager.NavigateTo("/User/Login?returnUrl=" + Uri.EscapeDataString(returnUrl));
        }
    }
}
