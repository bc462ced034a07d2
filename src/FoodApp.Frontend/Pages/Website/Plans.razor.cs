/*
 * Blazor page that splits pricing plans into monthly and yearly lists and, for a signed-in user,
 * loads their subscription through the users hub whenever parameters are set.
 */
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities.Finance;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace FoodApp.Frontend.Pages.Website
{
    [Route("/Plans")]
    [Layout(typeof(Shared.WebsiteLayout))]
    public partial class Plans : ComponentBase
    {
        [Inject] UserContext UserContext { get; set; } = default!;

        [CascadingParameter] Hubs Hubs { get; set; } = default!;

        string accessToken = "";
        bool isYearly = false;

        IUserBff.SubscriptionDto? Subscription { get; set; }

        /// <summary>
        /// Recomputed on each access; YearlyPlans uses the opposite test, so every plan appears in
        /// exactly one list.
        /// </summary>
        List<Plan> MonthlyPlans => PricingStructure.Plans.Where(p => !p.IsYearly).ToList();

        List<Plan> YearlyPlans => PricingStructure.Plans.Where(p => p.IsYearly).ToList();

        protected override async Task OnParametersSetAsync()
        {
            // Without a token, Subscription stays null and no hub call is made.
            if (UserContext.AccessToken is not null)
            {
                accessToken = UserContext.AccessToken;
                Subscription = await Hubs.Users.GetSubscription(UserContext);
                StateHasChanged();
            }
        }
    }
}
