/*
 * Holds the user, kitchen and tracker hub clients, built together from one NavigationManager,
 * UserContext and Snackbar; only the kitchen client also gets the memory cache. The constructor
 * only creates the clients. Initialize starts them one after another, and Reconnect replaces all
 * three with new instances and starts those.
 */
using FoodApp.Shared.Dto;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace FoodApp.Frontend.Services
{   
    public class Hubs
    {
        private readonly ISnackbar Snackbar;
        private readonly IMemoryCache _cache;

        public UserServerClient Users { get; private set; }
        public KitchenServerClient Kitchens { get; private set; }
        public TrackerClient Tracker { get; private set; }

        public Hubs(NavigationManager Navigation, UserContext userContext, IMemoryCache cache, ISnackbar snackbar)
        {
            _cache = cache;
            Snackbar = snackbar;
            CreateHubs(Navigation, userContext);
        }

        /// <summary>
        /// Overwrites all three properties, which is how Reconnect swaps in fresh clients.
        /// </summary>
        private void CreateHubs(NavigationManager Navigation, UserContext userContext)
        {
            Users = new UserServerClient(Navigation, userContext, Snackbar);
            Kitchens = new KitchenServerClient(Navigation, userContext, _cache, Snackbar);
            Tracker = new TrackerClient(Navigation, userContext, Snackbar);
        }

        /// <summary>
        /// Each client's Initialize is awaited before the next one starts. A failure stops the
        /// sequence and leaves the later clients unstarted.
        /// </summary>
        public async Task Initialize()
        {
            await Users.Initialize();
            await Kitchens.Initialize();
            await Tracker.Initialize();
        }
        /// <summary>
        /// The properties point at the new clients before Initialize finishes, so code that reads
        /// them meanwhile gets clients that have not started yet.
        /// </summary>
        public Task Reconnect(NavigationManager Navigation, UserContext userContext)
        {
            CreateHubs(Navigation, userContext);
            return Initialize();
        }
    }
}
