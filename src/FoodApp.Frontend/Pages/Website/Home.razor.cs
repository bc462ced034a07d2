/*
 * Copies the injected user context's access token into a page field each time parameters are set,
 * and keeps the earlier value or empty string when none exists.
 */
using System.Security.Claims;

using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace FoodApp.Frontend.Pages.Website;

public partial class Home
{
    [CascadingParameter]
    private Hubs? Hubs { get; set; }

    [Inject]
    private UserContext UserContext { get; set; } = default!;

    private string accessToken = "";


    protected override async Task OnParametersSetAsync()
    {
        if(UserContext.AccessToken is not null)
        {
            this.accessToken = UserContext.AccessToken;

            // Requests a re-render so the page reflects the newly copied token.
            this.StateHasChanged();
        }
    }
}
