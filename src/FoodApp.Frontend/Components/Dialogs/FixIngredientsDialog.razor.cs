/*
 * Backs a dialog where the user drags a kitchen's ingredients from an "available" zone into a
 * "selected" zone, picks one replacement ingredient and submits. OnParametersSet wraps each passed
 * ingredient as an available drop item. Drops then move items between zones, and a computed list
 * applies the stock and search filters for display. FixIngredients sends the selected ids and the
 * replacement id to the kitchens hub, reports the outcome in a snackbar and closes the dialog with
 * the updated recipes on success.
 */
using Blazor.Analytics;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using MudBlazor;
using FoodApp.Frontend.Components.Dialogs;
using System.Threading.Tasks;
using System.Collections.Generic;
using FoodApp.Shared.Dto;
using System;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Components;

namespace FoodApp.Frontend.Components.Dialogs
{
    public partial class FixIngredientsDialog
    {
        [CascadingParameter]
        private Hubs Hubs { get; set; } = null!;

        [Inject] private UserContext UserContext { get; set; } = null!;

        [Inject] private NavigationManager NavigationManager { get; set; } = null!;

        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IAnalytics Analytics { get; set; } = null!;

        [Parameter] public List<Ingredient> Ingredients { get; set; }

        [Parameter] public int KitchenId { get; set; } = 0;

        [CascadingParameter] private MudDialogInstance? MudDialog { get; set; }

        private List<IngredientDropItem> ingredientsDropItems { get; set; } = new List<IngredientDropItem>();
        private string ingredientSearchQuery { get; set; } = "";
        /// <summary>
        /// Recomputed on every read, so filter changes show up at the next render without being
        /// stored.
        /// </summary>
        private List<IngredientDropItem> filteredIngredients => GetFilteredIngredients();


        private bool includeOnlyIngredientsInStock { get; set; }
        private bool isLoading { get; set; }

        private int selectedIngredientId { get; set; }

        protected override void OnParametersSet()
        {
            // Rebuilt on every parameter set, so any zone moves are lost when the parent supplies
            // parameters again.
            ingredientsDropItems = Ingredients.Select(i => new IngredientDropItem()
            {
                Ingredient = i,
                Dropzone = "available"
            }).ToList();
        }

        private List<IngredientDropItem> GetFilteredIngredients()
        {
            // With no filter active, this returns the same list instance rather than a copy.
            var filteredIngredients = ingredientsDropItems;
            // Selected items are kept whatever their stock, so a chosen ingredient never vanishes
            // from the selected zone. For example, a stock-0 item in "selected" stays visible,
            // while the same item in "available" is hidden.
            if (includeOnlyIngredientsInStock)
                filteredIngredients = filteredIngredients.Where(i =>
                    i.Ingredient.QuantityInStock > 0 || i.Dropzone == "selected").ToList();
            // Matches the name or the category, ignoring case; a null category counts as no match,
            // and selected items always pass.
            if (!string.IsNullOrEmpty(ingredientSearchQuery))
                filteredIngredients = filteredIngredients.Where(i =>
                    i.Ingredient.Name.Contains(ingredientSearchQuery, StringComparison.OrdinalIgnoreCase) ||
                    (i.Ingredient.Category?.Contains(ingredientSearchQuery, StringComparison.OrdinalIgnoreCase) ??
                     false) ||
                    i.Dropzone == "selected").ToList();
            return filteredIngredients;
        }

        private void ItemUpdated(MudItemDropInfo<IngredientDropItem> dropItem)
        {
            // Stores the target zone identifier on the item itself, which is what FixIngredients
            // later reads to find the selected ids.
            dropItem.Item!.Dropzone = dropItem.DropzoneIdentifier;
        }

        // start filter section
        private Task SearchChanged(string value)
        {
            ingredientSearchQuery = value;
            StateHasChanged();
            return Task.CompletedTask;
        }

        private Task<IEnumerable<int>> Search(string arg, CancellationToken token)
        {
            // Returns the ids of ingredients whose names contain the typed text, ignoring case,
            // and ignores the cancellation token.
            return Task.FromResult(Ingredients.Where(x => x.Name.Contains(arg, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.Id));
        }

        // end filter section

        private async Task FixIngredients()
        {
            // Reads every drop item, not the filtered view, so selected items are sent even if
            // filters hide others.
            var ingredientIdsToReplace = ingredientsDropItems.Where(i => i.Dropzone == "selected").Select(i => i.Ingredient.Id)
                .ToList();
            var repReq = new IKitchenBff.FixIngredientInput
            {
                KitchenId = KitchenId,
                IngredientIdsToReplace = ingredientIdsToReplace,
                IngredientIdToReplaceWith = selectedIngredientId
            };

            isLoading = true;
            StateHasChanged();
            Analytics.TrackEvent("fix_ingredients", new { KitchenId, UserId = UserContext.User.Id, selectedIngredientId });
            var result = await Hubs.Kitchens.FixIngredient(UserContext, repReq);
            // Cleared before the error check, so the loading state ends on both the error and the
            // success path.
            isLoading = false;

            if (result.Error != null)
            {
                Snackbar.Add(result.Error, Severity.Error);
                return;
            }

            // The recipe names are joined with a comma and line break and passed into the
            // localized message.
            string successMessage = "IngredientsReplacedTheFollowingRecipes".Txt(UserContext,
                string.Join(",\n ", result.UpdatedRecipes.Select(r => r.Name)));
            Snackbar.Add(successMessage, Severity.Success);
            StateHasChanged();

            // Reached only on success; on error the dialog stays open for another attempt.
            MudDialog.Close(DialogResult.Ok(result.UpdatedRecipes));
        }

        public class IngredientDropItem
        {
            public Ingredient Ingredient { get; set; }
            public string Dropzone { get; set; }
        }
    }
}
