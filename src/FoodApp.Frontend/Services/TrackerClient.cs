/*
 * Client for body-measure tracking: the base client is given "Trackers", and each method builds a
 * path from its own name and returns the inherited Get or Post result.
 */
using FoodApp.Shared.Entities;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static FoodApp.Shared.Interfaces.IKitchenBff;
using MudBlazor;
using FoodApp.Shared.Enums;

namespace FoodApp.Frontend.Services
{
    public class TrackerClient : BaseServerClient, ITrackerBff
    {
        public TrackerClient(NavigationManager Navigation, UserContext userContext, ISnackbar snackbar)
            : base(Navigation, "Trackers", userContext, snackbar)
        {
        }

        public async Task<BodyMeasure> AddBodyMeasure(UserContext authenticatedUser, BodyMeasure measure)
        {
            return await Post<BodyMeasure>(nameof(AddBodyMeasure), measure);
        }

        public Task<List<BodyMeasure>> GetBodyMeasures(UserContext authenticatedUser, BodyMeasureType? measureType, DateTime? startDate, DateTime? endDate)
        {
            // Dates are written in the round-trip "O" format and percent-encoded, so their colons
            // and any offset sign survive the query string. A missing date or measure type leaves
            // an empty value, e.g. "startDate=&endDate=", while an enum value appears by its name.
            return Get<List<BodyMeasure>>($"{nameof(GetBodyMeasures)}?measureType={measureType}&startDate={Uri.EscapeDataString(startDate?.ToString("O") ?? "")}&endDate={Uri.EscapeDataString(endDate?.ToString("O") ?? "")}");
        }
    }
}
