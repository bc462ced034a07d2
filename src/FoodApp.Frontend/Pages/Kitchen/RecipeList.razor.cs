/*
 * Renders a kitchen's recipes page: a loading paragraph until the kitchen is fetched, then a page
 * title, a breadcrumb header and a ListRecipes component fed with the kitchen's recipes and
 * ingredients. Data is loaded through the cascaded Hubs only when a user is present, so without
 * one the page stays on the loading text. Saves made inside ListRecipes come back through
 * OnRecipeSaved, which patches the in-memory recipe list or reloads the kitchen, then asks for a
 * re-render.
 */
#pragma warning disable BL0005

using FoodApp.Frontend.Components;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace FoodApp.Frontend.Pages.Kitchen
{
    [Route("/Kitchen/{KitchenId:int}/Recipes")]
    public class RecipeList : ComponentBase
    {
        [Inject] private UserContext UserContext { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [CascadingParameter] private Hubs Hubs { get; set; } = null!;
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Parameter] public int KitchenId { get; set; }
        private List<BreadcrumbItem> Breadcrumbs { get; set; } = new();
        private FoodApp.Shared.Entities.Kitchen? Kitchen { get; set; }
        private IUserBff.SubscriptionDto? Subscription { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site so the render diff can match frames between
        /// renders, and the loading branch uses numbers the main branch does not.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Null before the first load completes, and also when GetKitchens returns no kitchen
            // for KitchenId.
            if (Kitchen == null)
            {
                builder.OpenElement(0, "p");
                builder.AddContent(1, UserContext.Txt("Loading"));
                builder.AddContent(2, "...");
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<PageTitle>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(5, UserContext.Txt("Recipes"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\n");

            builder.OpenComponent<KitchenBreadcrumbsHeader>(7);
            builder.AddComponentParameter(8, "Breadcrumbs", Breadcrumbs);
            builder.AddComponentParameter(9, "Links", "Ingredients,Menus");
            builder.AddComponentParameter(10, "KitchenId", KitchenId);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\n");

            builder.OpenComponent<ListRecipes>(12);
            // The admin flag is recomputed on every render from the current user context.
            builder.AddComponentParameter(13, "IsAdmin", Kitchen.IsAdminUser(UserContext));
            builder.AddComponentParameter(14, "Recipes", Kitchen.Recipes);
            builder.AddComponentParameter(15, "Ingredients", Kitchen.Ingredients);
            builder.AddComponentParameter(16, "KitchenId", KitchenId);
            builder.AddComponentParameter(17, "SavedCallback", new ListRecipes.OnRecipeSaved(OnRecipeSaved));
            builder.AddComponentParameter(18, "Subscription", Subscription);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs each time parameters are set, for example when navigating to another KitchenId, so
        /// the kitchen, subscription and breadcrumbs are fetched again rather than kept.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (UserContext.User != null)
            {
                Kitchen = (await Hubs.Kitchens.GetKitchens(UserContext, KitchenId)).FirstOrDefault();
                Subscription = await Hubs.Users.GetSubscription(UserContext);

                RefreshBreadcrumb();
            }
        }

        private void RefreshBreadcrumb()
        {
            // A new list replaces the old one with three fixed levels; the last two links are
            // built from KitchenId, and each item carries inline SVG icon markup.
            Breadcrumbs = new List<BreadcrumbItem>
            {
                new(UserContext.Txt("Home"), "/",
                    icon: """<path d="M0 0h24v24H0z" fill="none"/><path d="M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z"/>"""),
                new(UserContext.Txt("Kitchen"), $"/Kitchen/{KitchenId}",
                    icon: """<path d="M0 0h24v24H0z" fill="none"/><path d="M11 9H9V2H7v7H5V2H3v7c0 2.12 1.66 3.84 3.75 3.97V22h2.5v-9.03C11.34 12.84 13 11.12 13 9V2h-2v7zm5-3v8h2.5v8H21V2c-2.76 0-5 2.24-5 4z"/>"""),
                new(UserContext.Txt("Recipes"), $"/Kitchen/{KitchenId}/Recipes",
                    icon: """<path d="M0 0h24v24H0z" fill="none"/><path d="M3 13h2v-2H3v2zm0 4h2v-2H3v2zm0-8h2V7H3v2zm4 4h14v-2H7v2zm0 4h14v-2H7v2zM7 7v2h14V7H7z"/>""")
            };
        }

        private async Task OnRecipeSaved(Recipe updatedRecipe, OperationType operationType)
        {
            switch (operationType)
            {
                case OperationType.Create:
                    // New recipes go to position 0, so they show first.
                    Kitchen!.Recipes.Insert(0, updatedRecipe);
                    break;
                case OperationType.Update:
                {
                    // FindIndex returns -1 when no recipe has this id, and indexing or RemoveAt
                    // with -1 throws ArgumentOutOfRangeException.
                    var index = Kitchen!.Recipes.FindIndex(i => i.Id == updatedRecipe.Id);
                    Kitchen.Recipes[index] = updatedRecipe;
                    break;
                }
                case OperationType.Delete:
                {
                    var index = Kitchen!.Recipes.FindIndex(i => i.Id == updatedRecipe.Id);
                    Kitchen.Recipes.RemoveAt(index);
                    break;
                }
                case OperationType.Import:
                    // An import can change many recipes at once, so the whole kitchen is fetched
                    // again; if none comes back, Kitchen becomes null and the loading text is
                    // shown.
                    Kitchen = (await Hubs.Kitchens.GetKitchens(UserContext, KitchenId)).FirstOrDefault();
                    break;
            }

            // The callback is a plain delegate, not an EventCallback, so the re-render must be
            // requested explicitly or the updated list would not appear.
            StateHasChanged();
        }
    }
}
