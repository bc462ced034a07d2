/*
 * Layout code-behind that takes the current user from UserContext and the dark-mode flag from
 * browser local storage. It reloads both each time parameters are set, and it stores the flag
 * again when the toggle changes.
 */
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Blazored.LocalStorage;
using System.Text.Json;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Frontend.Shared;
public partial class WebsiteLayout : LayoutComponentBase
{
    [Inject]
    private UserContext UserContext { get; set; }

    [Inject]
    private ILocalStorageService LocalStorage { get; set; }

    private UserDto _user = null;

    protected override async Task OnParametersSetAsync()
    {
        // A null user leaves _user unchanged.
        if (UserContext.User != null)
        {
            _user = UserContext.User;
        }

        // The stored flag replaces the in-memory value on every parameter set.
        var result = await LocalStorage.GetItemAsync<bool>("isDarkMode");
        _isDarkMode = result;
    }

    private bool _isDarkMode = false;

    private MudTheme ActiveTheme = new FoodAppTheme();


    /// <summary>
    /// Because the method is async void, a failed storage write can't be seen by the caller, and
    /// the field changes only after the write completes.
    /// </summary>
    async void DarkModeChangedCallback(bool isDarkMode)
    {
        await LocalStorage.SetItemAsync("isDarkMode", isDarkMode);
        _isDarkMode = isDarkMode;
    }
}
